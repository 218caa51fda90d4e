using Maui.Skeleton.Animations;

namespace ObnoZaDemo.Utils;

/// <summary>
/// Fades a skeleton element out and in while it is busy.
/// </summary>
public class SkeletonFadeAnimation : BaseAnimation, IMarkupExtension<BaseAnimation>
{
    private const string AnimationName = nameof(SkeletonFadeAnimation);

    public override async Task Start(VisualElement view)
    {
        // Deferred, so that a view being built has its handler by the time the fade starts.
        await Task.Yield();
        view.Animate(AnimationName, new Animation(value => view.Opacity = value, 1, 0.5), length: 1000,
            repeat: () => true);
    }

    public override void Stop(VisualElement view)
    {
        view.AbortAnimation(AnimationName);
        view.Opacity = 1;
    }

    public BaseAnimation ProvideValue(IServiceProvider serviceProvider) => this;

    object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider) => this;
}
