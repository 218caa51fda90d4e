// Stand-in for the Maui.Skeleton package, which is not served here: only the members the demo
// calls. While Skeleton.IsBusy is true the element's BackgroundColor becomes Skeleton.BackgroundColor
// (when one is set) and Skeleton.Animation (when one is set) runs on it; when IsBusy goes false
// the animation is stopped and the element's own background is put back.

using Maui.Skeleton.Animations;

namespace Maui.Skeleton
{
    /// <summary>Attached properties that show an element as a placeholder while it is busy.</summary>
    public static class Skeleton
    {
        public static readonly BindableProperty IsBusyProperty = BindableProperty.CreateAttached(
            "IsBusy", typeof(bool), typeof(Skeleton), false, propertyChanged: OnChanged);

        public static readonly BindableProperty BackgroundColorProperty = BindableProperty.CreateAttached(
            "BackgroundColor", typeof(Color), typeof(Skeleton), null, propertyChanged: OnChanged);

        public static readonly BindableProperty AnimationProperty = BindableProperty.CreateAttached(
            "Animation", typeof(BaseAnimation), typeof(Skeleton), null, propertyChanged: OnChanged);

        /// <summary>What was changed on an element while it is busy, so it can be undone.</summary>
        private static readonly BindableProperty StateProperty = BindableProperty.CreateAttached(
            "State", typeof(BusyState), typeof(Skeleton), null);

        public static bool GetIsBusy(BindableObject view) => (bool)view.GetValue(IsBusyProperty);
        public static void SetIsBusy(BindableObject view, bool value) => view.SetValue(IsBusyProperty, value);

        public static Color? GetBackgroundColor(BindableObject view) => (Color?)view.GetValue(BackgroundColorProperty);
        public static void SetBackgroundColor(BindableObject view, Color? value) => view.SetValue(BackgroundColorProperty, value);

        public static BaseAnimation? GetAnimation(BindableObject view) => (BaseAnimation?)view.GetValue(AnimationProperty);
        public static void SetAnimation(BindableObject view, BaseAnimation? value) => view.SetValue(AnimationProperty, value);

        private sealed class BusyState
        {
            public bool ColorApplied;
            public bool OriginalWasSet;
            public Color? OriginalColor;
            public BaseAnimation? Animation;
        }

        // Each of the three properties may be set in any order (XAML sets them one by one), so any
        // change re-applies the whole state.
        private static void OnChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is VisualElement view) Apply(view);
        }

        private static void Apply(VisualElement view)
        {
            var state = (BusyState?)view.GetValue(StateProperty);

            if (!GetIsBusy(view))
            {
                if (state == null) return;
                view.ClearValue(StateProperty);
                state.Animation?.Stop(view);
                if (state.ColorApplied)
                {
                    if (state.OriginalWasSet) view.BackgroundColor = state.OriginalColor;
                    else view.ClearValue(VisualElement.BackgroundColorProperty);
                }
                return;
            }

            if (state == null)
            {
                state = new BusyState();
                view.SetValue(StateProperty, state);
            }

            var color = GetBackgroundColor(view);
            if (color != null)
            {
                if (!state.ColorApplied)
                {
                    state.ColorApplied = true;
                    state.OriginalWasSet = view.IsSet(VisualElement.BackgroundColorProperty);
                    state.OriginalColor = view.BackgroundColor;
                }
                view.BackgroundColor = color;
            }

            var animation = GetAnimation(view);
            if (animation != state.Animation)
            {
                state.Animation?.Stop(view);
                state.Animation = animation;
                _ = animation?.Start(view);
            }
        }
    }
}

namespace Maui.Skeleton.Animations
{
    /// <summary>An animation run on an element while it is busy.</summary>
    public abstract class BaseAnimation
    {
        /// <summary>Starts animating <paramref name="view"/>; runs until <see cref="Stop"/>.</summary>
        public abstract Task Start(VisualElement view);

        /// <summary>Stops animating <paramref name="view"/>.</summary>
        public abstract void Stop(VisualElement view);
    }
}
