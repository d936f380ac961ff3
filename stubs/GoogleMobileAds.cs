// Stand-in for the Google Mobile Ads plug-in (no ad network here): an ad loads at once, or fails for an
// empty ad unit id, and Show dismisses it straight away.
using System;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message;
    }

    public class InterstitialAd
    {
        readonly string adUnitId;
        bool loaded;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        public InterstitialAd(string adUnitId)
        {
            this.adUnitId = adUnitId;
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        public void LoadAd(AdRequest request)
        {
            loaded = !string.IsNullOrEmpty(adUnitId);
            if (loaded)
                OnAdLoaded?.Invoke(this, EventArgs.Empty);
            else
                OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = "No ad unit id" });
        }

        public void Show()
        {
            if (!loaded)
                return;
            loaded = false;
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }

        // Drops the ad and its handlers.
        public void Destroy()
        {
            loaded = false;
            OnAdLoaded = null;
            OnAdClosed = null;
            OnAdFailedToLoad = null;
        }
    }
}
