/*
 * Shows SelectedContent when it is set and DefaultContent otherwise, by writing the choice into
 * Content whenever either property changes. Setting Content to null directly is also turned into
 * DefaultContent. EditCommand and DeleteCommand are only stored for the template, whose parts are
 * the two named buttons.
 */
namespace VelnoLin.Fundamentals.UI.Controls.ContentSelectControl
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    [TemplatePart(Name = "PART_EditButton", Type = typeof(Button))]
    [TemplatePart(Name = "PART_DeleteButton", Type = typeof(Button))]
    public class ContentSelectControl : ContentControl
    {
        public static readonly DependencyProperty DeleteCommandProperty = DependencyProperty.Register("DeleteCommand", typeof(ICommand), typeof(ContentSelectControl), new PropertyMetadata(null));

        public static readonly DependencyProperty DefaultContentProperty = DependencyProperty.Register("DefaultContent", typeof(object), typeof(ContentSelectControl), new PropertyMetadata(null, HandleContentChanged));

        public static readonly DependencyProperty SelectedContentProperty = DependencyProperty.Register("SelectedContent", typeof(object), typeof(ContentSelectControl), new PropertyMetadata(null, HandleContentChanged));

        public static readonly DependencyProperty EditCommandProperty = DependencyProperty.Register("EditCommand", typeof(ICommand), typeof(ContentSelectControl), new PropertyMetadata(null));

        static ContentSelectControl()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ContentSelectControl), new FrameworkPropertyMetadata(typeof(ContentSelectControl)));
        }

        public object DefaultContent
        {
            get { return GetValue(DefaultContentProperty); }
            set { SetValue(DefaultContentProperty, value); }
        }

        public object SelectedContent
        {
            get { return GetValue(SelectedContentProperty); }
            set { SetValue(SelectedContentProperty, value); }
        }

        public ICommand DeleteCommand
        {
            get { return (ICommand)GetValue(DeleteCommandProperty); }
            set { SetValue(DeleteCommandProperty, value); }
        }

        public ICommand EditCommand
        {
            get { return (ICommand)GetValue(EditCommandProperty); }
            set { SetValue(EditCommandProperty, value); }
        }

        /// <summary>
        /// Replays the current Content through OnContentChanged once the template exists, so a null
        /// Content is replaced with DefaultContent.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            this.OnContentChanged(this.Content, this.Content);
        }

        protected override void OnContentChanged(object oldContent, object newContent)
        {
            base.OnContentChanged(oldContent, newContent);

            // Assigning Content here re-enters this method once. Null becomes DefaultContent D,
            // then the second call assigns D again; that is no change, so the recursion stops. It
            // also stops when D is null.
            this.Content = newContent ?? this.DefaultContent;
        }

        private static void HandleContentChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            ContentSelectControl csc = obj as ContentSelectControl;
            if (csc != null)
            {
                // Both properties share this handler. With SelectedContent null and DefaultContent
                // X, Content becomes X. A Content set by hand is overwritten on the next change of
                // either property.
                csc.Content = csc.SelectedContent ?? csc.DefaultContent;
            }
        }
    }
}
