/*
 * Bat plays the swing and scores at once through BatHit, which asks BatRadius for a hit value and
 * treats 0 as a miss. A hit sets the Runs count to min(BatType, 3), so a 6 runs 3 times. Each
 * RunComplete lowers it, and AllRunsComplete clears Running, which AnimationElements waits on.
 */
using UnityEngine;

public class Batsman : MonoBehaviour
{

    public Animator BatsmanAnim;
    public BatRadius BatRad;
    public AnimationElements Anim;
    private int RunsLeft;
    public bool Running;

    public void Bat()
    {
        BatsmanAnim.SetTrigger("Bat");
        BatHit();
    }

    public void BatHit()
    {
        if (!Anim.IsGameOver)
        {
            int BatType = BatRad.GetBatType();
            if (BatType > 0)
            {
                Anim.Bat(BatType);
                RunsLeft = Mathf.Min(BatType, 3);
                BatsmanAnim.SetInteger("Runs", RunsLeft);
                Running = true;
            }
            else
                Anim.Miss();
        }
    }

    public void RunComplete()
    {
        RunsLeft--;
        BatsmanAnim.SetInteger("Runs", RunsLeft);
    }

    public void AllRunsComplete()
    {
        Running = false;
    }

    public void Reset()
    {
        RunsLeft = 0;
        Running = false;
        BatsmanAnim.SetInteger("Runs", RunsLeft);
    }
}
