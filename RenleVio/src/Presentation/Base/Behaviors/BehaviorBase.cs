/*
 * Lets a Xamarin.Forms behavior share its host element's binding context, so bindings declared on
 * the behavior resolve against the same data as the element. Attaching records the host in
 * AssociatedObject, copies its current context and subscribes to later changes. Detaching
 * unsubscribes before clearing AssociatedObject.
 */
using System;
using Xamarin.Forms;

namespace RenleVio.Presentation.Base.Behaviors
{
    public class BehaviorBase<T> : Behavior<T> where T : BindableObject
    {
        #region AssociatedObject property

        T _AssociatedObject;

        public T AssociatedObject
        {
            get { return _AssociatedObject; }
            private set
            {

                if (Equals(_AssociatedObject,value)) return;
                _AssociatedObject = value;
                OnPropertyChanged();

            }
        }
        #endregion

        protected override void OnAttachedTo(T bindable)
        {
            base.OnAttachedTo(bindable);

            AssociatedObject = bindable;

            if (bindable.BindingContext != null)
                BindingContext = bindable.BindingContext;

            bindable.BindingContextChanged += OnBindingContextChanged;
        }
        protected override void OnDetachingFrom(T bindable)
        {
            base.OnDetachingFrom(bindable);

            bindable.BindingContextChanged -= OnBindingContextChanged;

            AssociatedObject = null;
        }
        void OnBindingContextChanged(object sender, EventArgs e)
        {
            OnBindingContextChanged();
        }
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            // This reads through AssociatedObject, so it relies on the handler being unsubscribed
            // before OnDetachingFrom sets AssociatedObject to null.
            BindingContext = AssociatedObject.BindingContext;
        }
    }
}
