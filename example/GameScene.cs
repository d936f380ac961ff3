using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The game's scene, built in code from the project's classes with their fields set as the inspector
/// would, and the engine's part: frames of 1/30 s, the animation clips' events and the player's taps.
/// </summary>
public class GameScene
{
    public const float Frame = 1 / 30f;
    public AnimationElements Elements;
    public AdScript Ads;
    public TextureOffset Quad;
    public int AdsShown;
    public bool Quit;

    public GameScene(string adUnitId = "interstitial", float secondsBetweenAds = 5)
    {
        Engine.NewScene();
        Application.quitting += () => Quit = true;
        Elements = Add<AnimationElements>();
        Elements.Anim = Add<Animator>();
        Elements.Crowd = Add<Animator>();
        Elements.Logo = Add<Animator>();
        Elements.Plane = Add<Animator>();
        Elements.Scoreboard = Add<TextMesh>();
        Elements.HighScoreboard = Add<TextMesh>();
        Elements.BatBtn = Add<Button>();
        Elements.BatImg = Elements.BatBtn.gameObject.AddComponent<Image>();
        Elements.RetryBtn = Add<Button>();
        Elements.RetryImg = Elements.RetryBtn.gameObject.AddComponent<Image>();
        Elements.RetryBtn.gameObject.SetActive(false);
        Elements.SpeedCurve = new AnimationCurve();
        Elements.Worms = new SpriteAnimator[3];
        for (int i = 0; i < Elements.Worms.Length; i++)
        {
            Elements.Worms[i] = Add<SpriteRenderer>().gameObject.AddComponent<SpriteAnimator>();
            Elements.Worms[i].Sprites = new[] { new Sprite(), new Sprite(), new Sprite() };
        }
        Elements.Music = Add<AudioSource>();
        Elements.BatSnd = Add<AudioSource>();
        Elements.CheerBigSnd = Add<AudioSource>();
        Elements.CheerSmallSnd = Add<AudioSource>();
        Elements.SwingSnd = Add<AudioSource>();
        Elements.Music.Play();

        // The batsman shares his GameObject with his animator. The BatRadius spans z -2..2, and its
        // thresholds split 0..1 into fifths for the bat types 1, 2, 3, 4 and 6.
        var batsmanAnim = Add<Animator>();
        var batsman = batsmanAnim.gameObject.AddComponent<Batsman>();
        Elements.Batsman = batsman;
        batsman.BatsmanAnim = batsmanAnim;
        batsman.Anim = Elements;
        batsman.BatRad = Add<BatRadius>();
        batsman.BatRad.Col = batsman.BatRad.gameObject.AddComponent<BoxCollider>();
        batsman.BatRad.Col.size = new Vector3(1, 1, 4);
        batsman.BatRad.Ball = new GameObject().transform;
        int[] types = { 1, 2, 3, 4, 6 };
        batsman.BatRad.BatThresholds = types.Select((type, i) => new BatRadius.BatThreshold
            { PercentageMin = i / 5f, PercentageMax = (i + 1) / 5f, BatType = type }).ToArray();

        Ads = Add<AdScript>();
        Ads.AdUnitIdAndroid = adUnitId;
        Ads.SecondsBetweenAds = secondsBetweenAds;
        Ads.LoadedTrigger = Say(() => "ad loaded");
        Ads.FailedTrigger = Say(() => "ad failed to load: " + Ads.Error);
        Ads.ShownTrigger = Say(() => "ad shown");
        Ads.ShownTrigger.AddListener(() => AdsShown++);
        Ads.ClosedTrigger = Say(() => "ad closed");
        Ads.AdShowFailedTrigger = Say(() => "no ad");

        Add<TakeScreenshot>();
        Quad = Add<TextureOffset>();
        Quad.gameObject.AddComponent<MeshFilter>().mesh.uv = new[]
            { new Vector2(0, 0), new Vector2(1, 0), new Vector2(0, 1), new Vector2(1, 1) };
        Quad.gameObject.AddComponent<Renderer>().sharedMaterial = new Material
            { mainTexture = new Texture { width = 512, height = 256 } };
        Quad.x = 128;
        Quad.y = 64;
        Quad.w = 256;
        Quad.h = 64;
        // The scene loads: Awake and Start.
        Engine.Step(Frame);
    }

    static T Add<T>() where T : Component, new()
    {
        return new GameObject().AddComponent<T>();
    }

    static UnityEvent Say(Func<string> text)
    {
        var trigger = new UnityEvent();
        trigger.AddListener(() => Console.WriteLine(text()));
        return trigger;
    }

    public void Frames(float seconds)
    {
        for (int i = 0; i < Math.Round(seconds / Frame); i++)
            Engine.Step(Frame);
    }

    // Steps frames until done, for ten seconds at most (a paused game gets nowhere).
    void Until(Func<bool> done)
    {
        for (int i = 0; i < 300 && !done(); i++)
            Engine.Step(Frame);
    }

    public void Play()
    {
        Elements.Play();
        Frames(1);
        Elements.Throw();
    }

    /// <summary>
    /// The player taps Bat as the ball is at depth z. Returns the runs the batsman sets off for, 0
    /// when the ball takes the wicket, or -1 when the game is over and no ball is coming.
    /// </summary>
    public int Bat(float z)
    {
        if (Elements.IsGameOver)
            return -1;
        var batsman = Elements.Batsman;
        batsman.BatRad.Ball.position = new Vector3(0, 0, z);
        if (Elements.BatBtn.gameObject.activeSelf && Elements.BatBtn.interactable)
            batsman.Bat();
        int runs = batsman.BatsmanAnim.GetInteger("Runs");
        if (batsman.Running)
        {
            int round = Elements.Round;
            Frames(0.5f);
            Elements.AnimationDone();
            for (int run = 0; run < runs; run++)
            {
                Frames(0.5f);
                batsman.RunComplete();
            }
            new BatsmanAnimator().OnStateExit(batsman.BatsmanAnim, new AnimatorStateInfo("Run"), 0);
            Until(() => Elements.Round != round);
            return runs;
        }
        Elements.TakeWicket();
        Frames(1);
        Elements.GameOver();
        Until(() => Elements.RetryBtn.gameObject.activeSelf);
        return 0;
    }

    public void Retry()
    {
        if (!Elements.RetryBtn.gameObject.activeSelf || !Elements.RetryBtn.interactable)
            return;
        Elements.Retry();
        Frames(1);
        Elements.Throw();
    }

    // The key is down for one frame.
    public void Press(KeyCode key)
    {
        Engine.Press(key);
        Engine.Step(Frame);
    }
}
