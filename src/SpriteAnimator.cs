/*
 * Cycles through Sprites on the SpriteRenderer at FPS frames per second until Stop is called.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SpriteAnimator : MonoBehaviour
{
    public Sprite[] Sprites;
    public float FPS = 24;
    private SpriteRenderer Img;

    private float DelayPerFrame;
    private bool Playing;
    private int pos;
    private Coroutine Loop;

    private void Awake()
    {
        Img = GetComponent<SpriteRenderer>();
        // This is computed once, so FPS changes after Awake are ignored; 24 gives about 0.042
        // seconds.
        DelayPerFrame = 1 / FPS;
    }

    public void Play()
    {
        Playing = true;
        pos = 0;
        // A loop still in its wait from an earlier Play would otherwise run beside the new one.
        if (Loop != null)
            StopCoroutine(Loop);
        Loop = StartCoroutine(PlayEnum());
    }

    IEnumerator PlayEnum()
    {
        while (Playing)
        {
            Img.sprite = Sprites[pos];
            pos++;
            // Wraps the index, so 4 sprites show 0, 1, 2, 3, 0 and so on.
            if(pos > Sprites.Length-1)
                pos = 0;

            yield return new WaitForSeconds(DelayPerFrame);
        }
    }

    public void Stop()
    {
        // The loop ends at its next check and leaves the last sprite showing.
        Playing = false;
    }
}
