// Stand-in for the outside library TS.MvvmLight: a command that passes its parameter, typed, to an
// action; MvvmLight's RelayCommand<T> does the work (holding the action strongly).
using System;
using GalaSoft.MvvmLight.CommandWpf;

namespace TS.MvvmLight.Command
{
    public class DelegateCommand<T> : RelayCommand<T>
    {
        public DelegateCommand(Action<T> execute)
            : base(execute, true)
        {
        }
    }
}
