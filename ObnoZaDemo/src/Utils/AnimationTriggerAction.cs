/*
 * Base for trigger actions on a visual element, holding a duration (default 250), optional easing,
 * target bindable property and To value; subclasses implement Invoke.
 */
namespace ObnoZaDemo.Utils
{
	public abstract class AnimationTriggerAction<TTo> : TriggerAction<VisualElement>
	{
		public virtual uint Duration { get; set; } = 250;
		public virtual Easing? Easing { get; set; }
		public virtual TTo To { get; set; }
		public BindableProperty TargetProperty { get; set; }
		
		protected abstract override void Invoke(VisualElement sender);
	}
}
