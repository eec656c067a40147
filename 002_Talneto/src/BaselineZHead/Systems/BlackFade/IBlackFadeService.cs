using System;
using System.Threading.Tasks;

namespace Talneto.BaselineZHead.Systems.BlackFade
{
    /// <summary>
    /// Fades the view to black and back through the registered faders.
    /// </summary>
    public interface IBlackFadeService
    {
        event Action OnFadeOutStart;

        event Action OnFadeOutComplete;

        event Action OnFadeInStart;

        event Action OnFadeInComplete;

        void AddBlackFader(BlackFader blackFader);

        void RemoveBlackFader(BlackFader blackFader);

        Task FadeOut();

        Task FadeIn();
    }
}
