/*
 * Groups IData items of one DataType under a named category with a count and a three-state checked
 * flag. Add keeps Count in step with the collection. SetSelectState pushes one selection value to
 * the header and all items. GetSelectSelectState derives the header value back from the items.
 */
using AppService.Core;
using System.Linq;

namespace GoogleDataRecovery.Models.WhatsApp
{
    public class WhatsAppDataType : PropertyChangedBase
    {
        int _count;

        DataType _dataType;

        string _name;
        bool? _isChecked = false;
        AsyncObservableCollection<IData> _data = new AsyncObservableCollection<IData>();

        /// <summary>
        /// ShowDataType defaults to Grid and cannot change after construction, because its setter
        /// is private.
        /// </summary>
        public WhatsAppDataType(string name, DataType dataType, ShowDataType showDataType = ShowDataType.Grid)
        {
            this.DataType = dataType;
            this.Name = name;
            this.ShowDataType = showDataType;
        }

        public int Count
        {
            get
            {
                return _count;
            }
            set
            {
                _count = value;
                NotifyOfPropertyChange(() => Count);
            }
        }

        public bool? IsChecked
        {
            get
            {
                return _isChecked;
            }
            set
            {
                _isChecked = value;
                NotifyOfPropertyChange(() => IsChecked);
            }
        }
        public virtual DataType DataType
        {
            get
            {
                return _dataType;
            }
            set
            {
                // Unlike the other setters, this one raises no change notification, so a bound
                // view will not see a later DataType change.
                _dataType = value;
            }
        }

        

        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
                NotifyOfPropertyChange(() => Name);
            }
        }

        /// <summary>
        /// Replacing the collection through this setter leaves Count at its old value; only Add
        /// brings Count back in step.
        /// </summary>
        public AsyncObservableCollection<IData> Data
        {
            get
            {
                return _data;
            }
            set
            {
                _data = value;
                NotifyOfPropertyChange(() => Data);
            }
        }

        /// <summary>
        /// 展示格式
        /// </summary>
        public ShowDataType ShowDataType { get; private set; }

        public void Add(IData data)
        {
            this.Data.Add(data);
            Count = Data.Count;
        }

        public void SetSelectState(bool isSelect)
        {
            // The header is set before the items; afterwards header and items all hold the same
            // value.
            this.IsChecked = isSelect;
            foreach (var item in this.Data)
            {
                item.IsSelected = isSelect;
            }
        }

        /// <summary>
        /// 返回选择状态:全选、全不选，部分选
        /// 当表格中的数据有选中的,
        /// 1.如果全选上了，header返回true,
        /// 2.如果全没选上，header返回fase, 
        /// 3.不全选也不全不选，返回null
        /// </summary>
        /// <returns></returns>
        public bool? GetSelectSelectState()
        {
            // An empty collection returns false, because the all-unselected test comes first.
            // Example: with five items, all five selected gives true, and three selected gives
            // null.
            if (this.Data.Count(o => o.IsSelected == false) == Data.Count)
            {
                return false;
            }
            else if (this.Data.Count(o => o.IsSelected == true) == Data.Count)
            {
                return true;
            }
            else
            {
                return null;
            }
        }

        public override string ToString()
        {
            return string.Format("Name:{0} DataType:{1} {2}", Name, this.DataType, Count);
        }
    }
}
