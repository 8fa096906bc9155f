/*
 * Members to prepare, animate, skip (with a time scale) and release a badge animation.
 */
namespace UI.Context.Rewards.Animations
{
    public interface IRewardBadgeExtAnimation
    {
        void Prepare(object animationParams);
        void Animate(float timeScale, object animationParams);
        void Skip(float timeScale);
        void Release();
    }
}
