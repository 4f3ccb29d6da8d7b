/*
 * Holds a string and a color and raises PropertyChanged only when a setter gets a value different
 * from the stored one. The event arguments come from UCM.uProps, so listeners learn which property
 * changed.
 */
namespace RCsigProc
{
    public class clsInotifyTest : System.ComponentModel.INotifyPropertyChanged
    {
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string _strTest;

        public string strTest {
            get => _strTest;
            set
            {
                // The comparison is ordinal and case-sensitive, and two nulls count as equal, so
                // reassigning identical text raises no event.
                if (string.Equals(_strTest, value, System.StringComparison.Ordinal))
                    return ;

                _strTest = value;
                OnPropertyChanged(UCM.uProps.strTest);
            }
        }
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private System.Drawing.Color _clrTest;

        public System.Drawing.Color clrTest {
            get => _clrTest;
            set
            {
                // Color equality also compares name state, so Color.Red and
                // Color.FromArgb(255,0,0) differ and switching between them still raises the
                // event.
                if (_clrTest == value)
                    return ;

                _clrTest = value;
                OnPropertyChanged(UCM.uProps.clrTest);
            }
        }

        protected void OnPropertyChanged(System.ComponentModel.PropertyChangedEventArgs eventArgs)
        {
            // The delegate is copied to a local so that a handler removed by another thread
            // between the check and the call cannot cause a null invocation.
            System.ComponentModel.PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler.Invoke(this, eventArgs);
        }

    }
}
