// Stand-in for the outside library TS.MvvmLight: the base of bindable objects; MvvmLight's
// ObservableObject raises PropertyChanged (RaisePropertyChanged).
using GalaSoft.MvvmLight;

namespace TS.MvvmLight
{
    public class BindBase : ObservableObject
    {
    }
}
