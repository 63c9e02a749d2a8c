/*
 * Row model for the results grid. Each of six properties keeps its value in a private field and
 * raises PropertyChanged with its own name only when the new value differs. Bound cells therefore
 * refresh after a real change and stay quiet when the same value is assigned again.
 */
using System.ComponentModel;
namespace OBDATEC
{
    public class myGridData : INotifyPropertyChanged
    {
        
            /// <summary>
            /// Coordinate starts as an empty string; every numeric field starts at -1.0 until
            /// assigned.
            /// </summary>
            private string _coordinate="";
            public string Coordinate
            {
                get { return _coordinate; }
                set
                {
                    if (_coordinate != value) { _coordinate = value; OnPropertyChanged("Coordinate"); }
                     
                }
            }
            private double _xPosition =-1.0;
            public double XPosition
            {
                get { return _xPosition; }
                set 
                { 
                    // Plain != comparison: assigning NaN when the field already holds NaN still
                    // counts as a change and raises the event again, because NaN never equals
                    // itself.
                    if (_xPosition != value) 
                    {
                        _xPosition = value; 
                        OnPropertyChanged("XPosition");
                    }
                }
            }
            private double _yPosition = -1.0;
            public double YPosition
            {
                get { return _yPosition; }
                set 
                { 
                    if (_yPosition != value) 
                    {
                        _yPosition = value; 
                        OnPropertyChanged("YPosition");
                        
                    } 
                }
            }
            private double _speed = -1.0;
            public double Speed
            {
                get { return _speed; }
                set
                {
                    if (_speed != value)
                    {
                        _speed = value;
                        OnPropertyChanged("Speed");
                        
                    }
                }
            }
            private double _basicFrequency = -1.0;
            public double BasicFrequency
            {
                get { return _basicFrequency; }
                set
                {
                    if (_basicFrequency != value)
                    {
                        _basicFrequency = value;
                        OnPropertyChanged("BasicFrequency");
                    }
                }
            }
            private double _thickness = -1.0;
            public double Thickness
            {
                get { return _thickness; }
                set
                {
                    if (_thickness != value)
                    {
                        _thickness = value;
                        OnPropertyChanged("Thickness");
                        
                    }
                }
            }

            /// <summary>
            /// Null until a binding or other listener subscribes.
            /// </summary>
            public event PropertyChangedEventHandler PropertyChanged;
            /// <summary>
            /// Every setter calls this; the null check skips raising when no one is listening, and
            /// the name passed must match the property name exactly or a bound column will not
            /// update.
            /// </summary>
            protected void OnPropertyChanged(string PropertyName)
            {
                if (PropertyChanged != null)
                {
                    this.PropertyChanged(this, new PropertyChangedEventArgs(PropertyName));
                }
            }
       

    }
}
