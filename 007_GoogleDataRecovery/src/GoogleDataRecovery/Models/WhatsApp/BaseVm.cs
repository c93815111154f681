/*
 * Tracks a list of data categories and a three-state selection across them for a bound view.
 * BaseVm holds BaseFunctionDataType entries, and each entry owns IBaseData items, a count and a
 * nullable checked flag. AddData routes each item to the category whose DataType matches.
 * Selection flows both ways: checking a category pushes its state down to every item, and changing
 * single items pulls the category state back up through SelectSingle. After either, SelectAll is
 * recomputed from all categories.
 */
using AppService.Core;
using System.Collections.Generic;
using System.Linq;

namespace GoogleDataRecovery.Models.WhatsApp
{
    public class BaseVm : PropertyChangedBase
    {
        /// <summary>
        /// Starts as an empty collection, so Add and the LINQ queries work before any setter call.
        /// </summary>
        AsyncObservableCollection<BaseFunctionDataType> _functionDataTypeList = new AsyncObservableCollection<BaseFunctionDataType>();

        BaseFunctionDataType _selectedWhatsAppDataType;
        int _curShowDataType;

        public virtual AsyncObservableCollection<BaseFunctionDataType> FunctionDataTypeList
        {
            get
            {
                return _functionDataTypeList;
            }
            set
            {
                _functionDataTypeList = value;
                NotifyOfPropertyChange(() => FunctionDataTypeList);
            }
        }

        public virtual void AddFunctionDataType(BaseFunctionDataType data)
        {
            FunctionDataTypeList.Add(data);
        }

        public virtual void Reset()
        {
            // Unlike SelectAllData, this tolerates a null list and skips the loop when the list is
            // empty.
            if (this.FunctionDataTypeList != null && this.FunctionDataTypeList.Any())
            {
                foreach (var item in this.FunctionDataTypeList)
                {
                    item.IsChecked = false;
                    // Each category is unticked first, then its items are cleared and its count
                    // zeroed.
                    item.Reset();
                }
            }
        }

        public virtual void SelectAllData(bool isSelectAll)
        {
            // 循环遍历WhatappData下面的所有节点，然后设置其节点的IsSelected
            foreach (var item in this.FunctionDataTypeList)
            {
                // Sets each category's IsChecked and every item's IsSelected; SelectAll is not
                // recomputed here.
                item.SetSelectState(isSelectAll);
            }
        }

        protected virtual void AddData(int dataType, IBaseData baseData)
        {
            // An item whose DataType matches no category is dropped; if several categories match,
            // only the first receives it.
            var typeStyle = this.FunctionDataTypeList.FirstOrDefault(o => o.DataType == dataType);
            if (typeStyle != null)
            {
                typeStyle.Add(baseData);
            }
        }

        public virtual void SelectAllHeader(bool selectAll)
        {
            // Relies on a selected category; SelectPart then pushes the new checked value down to
            // that category's items.
            this.SelectedWhatsAppDataType.IsChecked = selectAll;
            SelectPart(this.SelectedWhatsAppDataType.DataType);
        }

        public virtual void SelectPart(int selectDataType)
        {
            var gridStyle = FunctionDataTypeList.FirstOrDefault(o => o.DataType == selectDataType);
            // A null IsChecked (partial) leaves the items and SelectAll untouched, since there is
            // no single value to push down.
            if (gridStyle != null && gridStyle.IsChecked.HasValue)
            {
                foreach (var item in gridStyle.Datas)
                {
                    item.IsSelected = gridStyle.IsChecked.Value;
                }
                // Recomputed after each push so the overall header reflects the new category
                // states.
                this.SelectAll = SelcetAllState();
            }
        }

        /// <summary>
        /// 如果所有数据源都是全选中，则更新头标题的选中状态
        /// 如果所有数据源都是全未选中，则更新头标题的为未选择状态
        /// 否则设置头标题的null状态，【null状态可以理解为部分选中】
        /// </summary>
        /// <returns></returns>
        private bool? SelcetAllState()
        {
            // With an empty list both counts are zero, so this returns true. Example: three
            // categories checked true, true and null are neither all true nor all false, so the
            // result is null.
            if (this.FunctionDataTypeList.Count(o => o.IsChecked == true) == this.FunctionDataTypeList.Count)
            {
                return true;
            }
            else if (this.FunctionDataTypeList.Count(o => o.IsChecked == false) == this.FunctionDataTypeList.Count)
            {
                return false;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// 更改状态：根据当前被选中的WhatsAppDataType中数据的选中情况，更新其选中状态(true/false/null)，并更新SelectAll
        /// </summary>
        public virtual void SelectSingle()
        {
            if (SelectedWhatsAppDataType != null)
            {
                // The category state is recomputed from its items first and only then is SelectAll
                // recomputed, so SelectAll sees the fresh value.
                SelectedWhatsAppDataType.IsChecked = SelectedWhatsAppDataType.GetSelectSelectState();
                this.SelectAll = SelcetAllState();
            }
        }

        public BaseFunctionDataType SelectedWhatsAppDataType
        {
            get
            {
                return _selectedWhatsAppDataType;
            }
            set
            {
                _selectedWhatsAppDataType = value;
                NotifyOfPropertyChange(() => SelectedWhatsAppDataType);
            }
        }

        public virtual void SetSelectedFunc(BaseFunctionDataType baseFunctionDataType)
        {
            SelectedWhatsAppDataType = baseFunctionDataType;
        }

        public virtual int CurShowDataType
        {
            get
            {
                return _curShowDataType;
            }
            set
            {
                _curShowDataType = value;
                NotifyOfPropertyChange(() => CurShowDataType);
            }
        }

        /// <summary>
        /// true:全选; false: 全不选; null:部分选中
        /// </summary>
        public bool? SelectAll { get; private set; }
    }

    /// <summary>
    /// 提供Count和Selected功能
    /// </summary>
    public class BaseFunctionDataType : PropertyChangedBase
    {
        int _count;
        int _dataType;
        bool _isSelected;
        string _name;
        /// <summary>
        /// Categories start unchecked rather than in the partial (null) state.
        /// </summary>
        bool? _isChecked = false;

        AsyncObservableCollection<IBaseData> _datas = new AsyncObservableCollection<IBaseData>();

        public BaseFunctionDataType(string name, int dataType, int showDataType)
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

        public virtual int DataType
        {
            get
            {
                return _dataType;
            }
            set
            {
                _dataType = value;
                NotifyOfPropertyChange(() => DataType);
            }
        }

        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                _isSelected = value;
                NotifyOfPropertyChange(() => IsSelected);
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
        /// Leaves IsChecked alone; BaseVm.Reset clears that flag separately.
        /// </summary>
        public void Reset()
        {
            this.Count = 0;
            this.Datas.Clear();
        }

        public AsyncObservableCollection<IBaseData> Datas
        {
            get
            {
                return _datas;
            }
            set
            {
                _datas = value;
                NotifyOfPropertyChange(() => Datas);
            }
        }

        /// <summary>
        /// 展示格式
        /// </summary>
        public int ShowDataType { get; private set; }

        /// <summary>
        /// 用于Filter
        /// </summary>
        /// <param name="list"></param>
        internal void Change(IList<IBaseData> list)
        {
            // Swaps in a whole new collection, so bindings get one property-change notice instead
            // of one per item; Count is not updated here.
            this.Datas = new AsyncObservableCollection<IBaseData>(list);
        }
        public void Add(IBaseData data)
        {
            this.Datas.Add(data);
            // Count is reassigned from the collection after each add, so it stays in step with
            // Datas only through Add.
            Count = Datas.Count;
        }
        public void SetSelectState(bool isSelect)
        {
            // The header and all items receive the same value, so for a non-empty list
            // GetSelectSelectState would then return that value.
            this.IsChecked = isSelect;
            foreach (var item in this.Datas)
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
            // The all-unselected test runs first, so an empty list yields false. Example: four
            // items with two selected fail both tests and yield null.
            if (this.Datas.Count(o => o.IsSelected == false) == Datas.Count)
            {
                return false;
            }
            else if (this.Datas.Count(o => o.IsSelected == true) == Datas.Count)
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
            // Example output: "Name:Images DataType:3 12", with the count last and unlabeled.
            return string.Format("Name:{0} DataType:{1} {2}", Name, this.DataType, Count);
        }
    }
}
