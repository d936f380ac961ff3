using UnityEngine;
using System;
using UnityEngine.UI;
using GoogleMobileAds.Api;
using UnityEngine.Serialization;
using UnityEngine.Events;

/// <summary>
/// Scene-wide interstitial manager. Instance is whichever AdScript ran Awake last.
/// </summary>
public class AdScript : MonoBehaviour
{
    public static AdScript Instance;
    // The ad unit ID to use.
    public string AdUnitIdAndroid;
    public string AdUnitIdIOS;
    public string Error;
    InterstitialAd interstitial;
    bool CanShow;
    float CurrentTime;
    public float SecondsBetweenAds = 120;
    /// <summary>
    /// Always returns AdUnitIdAndroid, whatever the platform.
    /// </summary>
    public string AdUnitId
    {
        get { return AdUnitIdAndroid; }
    }

    [SerializeField]
    public UnityEvent FailedTrigger;
    [SerializeField]
    public UnityEvent LoadedTrigger;
    [SerializeField]
    public UnityEvent ShownTrigger;
    [SerializeField]
    public UnityEvent ClosedTrigger;
    [SerializeField]
    public UnityEvent AdShowFailedTrigger;

    private void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        CurrentTime = 0;
        
        RequestInterstitial();
    }

    void Update()
    {
        // CanShow is recomputed every frame from the timer. It becomes true once SecondsBetweenAds
        // have passed since Start or the last shown ad, so with 120 no ad shows in the first two
        // minutes.
        CurrentTime += Time.deltaTime;
        if (CurrentTime >= SecondsBetweenAds)
            CanShow = true;
        else
            CanShow = false;
    }

    public bool ShowAd()
    {
        // Needs both the interval and a loaded ad. A refusal leaves the timer running, so a later
        // call can still succeed.
        if (CanShow && interstitial.IsLoaded())
        {
            CanShow = false;
            CurrentTime = 0;
            // Prepare the Interstitial Ad Popup
            interstitial.Show();

            // Prepare the Interstitial for the next Ad
            RequestInterstitial();

            // Notify that we showed the ad.
            if (ShownTrigger != null)
                ShownTrigger.Invoke();

            return true;
        }
        else
        {
            if (AdShowFailedTrigger != null)
                AdShowFailedTrigger.Invoke();

            return false;
        }
    }

    /// <summary>
    /// Each call creates a fresh InterstitialAd with its own handlers. It runs right after Show so
    /// the next ad loads during the wait.
    /// </summary>
    private void RequestInterstitial()
    {
        // Initialize an InterstitialAd.
        this.interstitial = new InterstitialAd(AdUnitId);
        // Create an empty ad request.
        AdRequest request = CreateRequest();

        // Callback for when an ad is closed.
        interstitial.OnAdClosed += this.AdClosed;
        // Callback function for when an Ad fails to load.
        interstitial.OnAdFailedToLoad += this.AdFailedToLoad;
        // Callback function for when an Ad loads
        interstitial.OnAdLoaded += this.AdLoaded;

        // Load the interstitial.
        interstitial.LoadAd(request);
    }

    private AdRequest CreateRequest()
    {
        return new AdRequest.Builder().Build();
    }

    public void AdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        // Keeps the last load failure message for FailedTrigger listeners to read.
        Error = args.Message;
        if (FailedTrigger != null)
            FailedTrigger.Invoke();
    }

    public void AdClosed(object sender, EventArgs args)
    {
        // The closed ad was already replaced when it was shown, so release it.
        ((InterstitialAd)sender).Destroy();
        if (ClosedTrigger != null)
            ClosedTrigger.Invoke();
    }

    public void AdLoaded(object sender, EventArgs args)
    {
        if (LoadedTrigger != null)
            LoadedTrigger.Invoke();
    }
}
