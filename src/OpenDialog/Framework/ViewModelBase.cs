using System.ComponentModel;

namespace VelnoLin.Fundamentals.UI.Controls.OpenDialog.Framework
{
    /// <summary>
    /// Base of the folder tree's models; raises PropertyChanged for the named property.
    /// </summary>
    public abstract class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
