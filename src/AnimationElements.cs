/*
 * Runs the batting game loop, holding score, high score and round and driving the Animator
 * triggers for throws and hits. Bat adds a hit's value to Score and picks a random bat animation.
 * AnimationDone then shows the new score and unlocks the Bat button, and DelayThrow starts the
 * next ball once Batsman stops running. TakeWicket ends play and winds the music down. GameOver
 * saves any new high score to PlayerPrefs and offers an ad through AdScript before showing Retry,
 * and Retry resets everything, including the Batsman.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class AnimationElements : MonoBehaviour
{
    public Animator Anim;
    public Animator Crowd;
    public Animator Logo;
    public Animator Plane;
    public TextMesh Scoreboard; // UI on worlspace overworks with the Animator on certain events
    public TextMesh HighScoreboard;
    public Button BatBtn;
    public Button RetryBtn;
    public Image BatImg;
    public Image RetryImg;
    public int Score;
    public int Highscore;
    public int LastScore;
    /// <summary>
    /// Throw picks ThrowType from 1 to this value inclusive, because Random.Next excludes its upper
    /// bound.
    /// </summary>
    int ThrowAnimations = 3;

    public bool IsGameOver;
    public int Round;

    public Batsman Batsman;

    /// <summary>
    /// Bat indexes this directly, so every BatType it receives must be a key here; a value of 3
    /// gives BatRnd 1 to 3.
    /// </summary>
    private Dictionary<int, int> Animations = new Dictionary<int, int>() // <BatType, AnimationCount>
    {
        {1, 3}, {2, 3}, {3, 3}, {4, 3}, {6, 3}
    };

    public AnimationCurve SpeedCurve;
    public SpriteAnimator[] Worms;
    public AudioSource Music;
    public AudioSource BatSnd;
    public AudioSource CheerBigSnd;
    public AudioSource CheerSmallSnd;
    public AudioSource SwingSnd;

    private void Awake()
    {
        
        // Both keys have zero tangents, so the curve eases in and out: Round 1 gives speed 1,
        // Round 100 gives 50, and Round 50.5 gives about 25.5.
        var start = new Keyframe(1, 1, 0, 0);
        var stop = new Keyframe(100, 50, 0, 0);
        SpeedCurve.keys = new Keyframe[] { }; // Empty existing AnimationCurve
        SpeedCurve.AddKey(start); // At the first Round, 'ThrowSpeed' will be set to 1
        SpeedCurve.AddKey(stop); // Gets faster
        

        // On first launch the current Highscore is stored so the key exists; later launches load
        // the saved value instead.
        if (!PlayerPrefs.HasKey("Highscore"))
            SaveHighscore();
        else
            ReadHighscore();

        UpdateHighscore();
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
            Application.Quit();
    }

    private void SaveHighscore()
    {
        PlayerPrefs.SetInt("Highscore", Highscore);
    }

    private void ReadHighscore()
    {
        Highscore = PlayerPrefs.GetInt("Highscore");
    }

    public void AnimationDone()
    {
        Crowd.SetTrigger("Cheer");
        UpdateScoreboard();

        ReadyForThrow();
        StopWorms();

        // Only boundaries of 4 or 6 fire the plane animation, with the score as the trigger name.
        if (LastScore == 4)
        {
            Plane.SetTrigger("4");
        }
        else if (LastScore == 6)
        {
            Plane.SetTrigger("6");
        }
    }

    public void TakeWicket()
    {
        // Once this is set, Batsman.BatHit skips scoring and Bat only plays the swing sound.
        IsGameOver = true;
        BatImg.enabled = false;
        BatBtn.interactable = false;
        StartCoroutine(MusicPitchDown());
    }

    public void GameOver()
    {
        StartCoroutine(AdOrRetry());
        if (Score > Highscore)
        {
            Highscore = Score;
            SaveHighscore();
            UpdateHighscore();
        }
    }

    IEnumerator AdOrRetry()
    {
        // Waits a second before asking AdScript for an ad, and adds one more second only when an
        // ad was shown, before Retry replaces Bat.
        yield return new WaitForSeconds(1);
        // Check if ad was shown and account for loading time.
        if (AdScript.Instance.ShowAd())
            yield return new WaitForSeconds(1);
        RetryImg.enabled = true;
        RetryBtn.interactable = true;
        BatBtn.gameObject.SetActive(false);
        RetryBtn.gameObject.SetActive(true);

    }

    public void Throw(object obj = null)
    {
        System.Random rnd = new System.Random();

        Round++;
        Anim.SetFloat("ThrowSpeed", SpeedCurve.Evaluate(Round)); // Increases throw speed
        int rndThrow = rnd.Next(1, ThrowAnimations+1); // Generate a random number to select a throw
        Anim.SetInteger("ThrowType", rndThrow);
        Anim.SetTrigger("Throw");
    }


    public void Bat(int BatType)
    {
        if (!IsGameOver)
        {
            BatSnd.Play();
            AnimateWorms();

            Score += BatType;
            Anim.SetInteger("BatType", BatType);

            // Select a random number to play one of the available animations for the BatType
            System.Random rnd = new System.Random();
            int rndBat = rnd.Next(1, Animations[BatType]+1);
            Anim.SetInteger("BatRnd", rndBat);
            Anim.SetTrigger("Bat");

            // Bat stays locked until AnimationDone calls ReadyForThrow, which blocks a second hit
            // on the same ball.
            BatBtn.interactable = false;

            if (BatType > 3)
                CheerBigSnd.Play();
            else
                CheerSmallSnd.Play();

            LastScore = BatType;
        }
        else
        {
            Miss();
        }
    }

    IEnumerator MusicPitchDown()
    {
        float time = 0;
        // time rises three times faster than real time, so the pitch falls from 1 to 0 in about a
        // third of a second before the music stops.
        while (time < 1.0f)
        {
            time += Time.deltaTime * 3;
            Music.pitch = Mathf.Lerp(1f, 0f, time);
            yield return new WaitForFixedUpdate();
        }
        Music.Stop();
    }

    IEnumerator MusicPitchUp()
    {

        // This only does anything after a pitch-down has left the pitch below 1; it restarts
        // playback at 0 and raises it back to 1.
        if (Music.pitch != 1)
        {
            Music.pitch = 0;
            Music.Play();
            float time = 0;
            while (time < 1.0f)
            {
                time += Time.deltaTime*3;
                Music.pitch = Mathf.Lerp(0f, 1f, time);
                yield return new WaitForFixedUpdate();
            }
        }
    }

    public void Miss()
    {
        SwingSnd.Play();
    }

    private void AnimateWorms()
    {
        foreach (SpriteAnimator anim in Worms)
        {
            anim.Play();
        }
    }

    private void StopWorms()
    {
        foreach(SpriteAnimator anim in Worms)
        {
            anim.Stop();
        }
    }

    public void Retry()
    {
        IsGameOver = false;
        RetryImg.enabled = false;
        RetryBtn.interactable = false;
        RetryBtn.gameObject.SetActive(false);
        // Brings back the Bat button that the wicket locked and AdOrRetry hid.
        BatImg.enabled = true;
        BatBtn.interactable = true;
        BatBtn.gameObject.SetActive(true);
        Score = 0;
        Round = 0;
        UpdateScoreboard();
        // Clearing pending Bat and Throw triggers stops an earlier press from firing after the
        // Retry transition.
        Anim.ResetTrigger("Bat");
        Anim.ResetTrigger("Throw");
        Anim.SetTrigger("Retry");
        StopWorms();
        Batsman.Reset(); // Reset the variables on the Batsman
    }

    private void ReadyForThrow()
    {
        StartCoroutine(MusicPitchUp());
        BatImg.enabled = true;
        BatBtn.interactable = true;
        BatBtn.gameObject.SetActive(true);
        StartCoroutine(DelayThrow());
    }

    IEnumerator DelayThrow()
    {
        // Batsman.AllRunsComplete clears Running, so the next ball waits for all runs to finish,
        // plus one second.
        while (Batsman.Running)
        {
            yield return new WaitForFixedUpdate();
        }

        yield return new WaitForSeconds(1);
        Throw();
    }

    private void UpdateScoreboard()
    {
        Scoreboard.text = Score.ToString();
    }

    private void UpdateHighscore()
    {
        HighScoreboard.text = Highscore.ToString();
    }

    public void Play()
    {
        Anim.SetTrigger("Play");
        Logo.SetTrigger("Play");
    }
}
