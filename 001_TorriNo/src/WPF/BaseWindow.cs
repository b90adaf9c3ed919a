using System.Windows;

namespace TorriNo.WPF
{
    /// <summary>
    /// Window base that knows the running application as its own type.
    /// </summary>
    public class BaseWindow<T> : Window where T : ApplicationWPF
    {
        public T MyApp
        {
            get { return (T)Application.Current; }
        }
    }
}
