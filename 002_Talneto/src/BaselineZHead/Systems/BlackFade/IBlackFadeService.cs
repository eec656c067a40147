namespace Talneto.BaselineZHead.Systems.BlackFade
{
    /// <summary>
    /// Fades the view to black and back through the registered faders.
    /// </summary>
    public interface IBlackFadeService
    {
        void AddBlackFader(BlackFader blackFader);

        void RemoveBlackFader(BlackFader blackFader);
    }
}
