/*
 * Wraps one item of type T with an IsChecked flag, and each setter raises PropertyChanged with its
 * property's name whenever it runs, even if the value is unchanged. The constructors set the
 * fields directly and raise no event.
 */
using System.ComponentModel;
using System.Timers;

namespace LantaVo
{
    public class Applications<T> : INotifyPropertyChanged
    {
        #region Property
        
        private bool isChecked;
        private T app;
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion
        #region Constructor
        
        public Applications()
        {
           
        }

        public Applications(T app, bool isChecked = false)
        {
            
            this.app = app;
            this.isChecked = isChecked;            
        }
        #endregion

        #region Interface
       
        /// <summary>
        /// The event text "apps" matches this property's name, which a listener looking it up by
        /// name relies on.
        /// </summary>
        public T apps
        {
            get
            {
                return app;
            }

            set
            {
                app = value;

                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("apps"));
                }
            }
        }

        public bool IsChecked
        {
            get
            {
                return isChecked;
            }

            set
            {
                isChecked = value;

                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("IsChecked"));
                }
            }
        }
        #endregion
    }
}
