/*
 * Registers dependency properties whose name comes from a lambda such as c => c.Title rather than
 * a string, so renaming the property also renames the registration. Each overload builds
 * PropertyMetadata from an optional default value, change callback and coerce callback, then
 * passes it to RegisterWithMetadata. The callbacks are wrapped so that callers receive the owner
 * and the old and new values already cast to their own types.
 */
namespace VelnoLin.Fundamentals.UI.Controls.Common
{
    using System;
    using System.Linq.Expressions;
    using System.Windows;

    public static class DependencyPropertyUtil
    {
        public static DependencyProperty Register<TProperty, TOwner>(
            Expression<Func<TOwner, TProperty>> nameExpression)
        {
            return RegisterWithMetadata(nameExpression, new PropertyMetadata(null));
        }

        public static DependencyProperty Register<TProperty, TOwner>(
            Expression<Func<TOwner, TProperty>> nameExpression, TProperty defaultValue)
        {
            return RegisterWithMetadata(nameExpression, new PropertyMetadata(defaultValue));
        }

        public static DependencyProperty Register<TProperty, TOwner>(
            Expression<Func<TOwner, TProperty>> nameExpression,
            Action<TOwner, TProperty, TProperty> propertyChangedCallback)
            where TOwner : DependencyObject
        {
            // Wraps the typed callback. The untyped framework callback casts the object to TOwner
            // and both values to TProperty before calling it.
            return RegisterWithMetadata(nameExpression, new PropertyMetadata(new PropertyChangedCallback(
                    (dobj, args) =>
                    {
                        propertyChangedCallback((TOwner)dobj, (TProperty)args.OldValue, (TProperty)args.NewValue);
                    }))
                );
        }

        public static DependencyProperty Register<TProperty, TOwner>(
            Expression<Func<TOwner, TProperty>> nameExpression, TProperty defaultValue,
            Action<TOwner, TProperty, TProperty> propertyChangedCallback)
            where TOwner : DependencyObject
        {
            return RegisterWithMetadata(nameExpression, new PropertyMetadata(defaultValue, new PropertyChangedCallback(
                (dobj, args) =>
                {
                    propertyChangedCallback((TOwner)dobj, (TProperty)args.OldValue, (TProperty)args.NewValue);
                }))
            );
        }

        public static DependencyProperty Register<TProperty, TOwner>(
                Expression<Func<TOwner, TProperty>> nameExpression, TProperty defaultValue,
                Action<TOwner, TProperty, TProperty> propertyChangedCallback,
                Func<TOwner, TProperty, TProperty> coerceCallback)
                where TOwner : DependencyObject
        {
            // The coerce wrapper casts the incoming value and returns the typed callback's result
            // as the coerced value.
            return RegisterWithMetadata(nameExpression, new PropertyMetadata(defaultValue, new PropertyChangedCallback(
                (dobj, args) => propertyChangedCallback((TOwner)dobj, (TProperty)args.OldValue, (TProperty)args.NewValue)),
                new CoerceValueCallback((o, value) => coerceCallback((TOwner)o, (TProperty)value))));
        }

        /// <summary>
        /// The lambda body must be a plain member access. For example, (MyControl c) =&gt; c.Title
        /// registers "Title" of type TProperty, owned by MyControl. Any other body fails the
        /// MemberExpression cast.
        /// </summary>
        private static DependencyProperty RegisterWithMetadata<TProperty, TOwner>(
            Expression<Func<TOwner, TProperty>> nameExpression, PropertyMetadata metadata)
        {
            return DependencyProperty.Register(
                ((MemberExpression)nameExpression.Body).Member.Name,
                typeof(TProperty), typeof(TOwner), metadata);
        }
    }
}
