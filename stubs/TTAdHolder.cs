// Stand-in for the ad SDK's TTAdHolder: no ad can be shown or watched here. The callback runs only
// where a test has set AdWatched; nothing else sets it.
public class TTAdHolder {
    public static readonly TTAdHolder Instance = new TTAdHolder();
    public bool AdWatched;

    public void PlayHorizontalAD(AdOKFunc adOK) {
        if (AdWatched) adOK();
    }
}
