/*
 * Models one sub-item whose ItemType code ('0', '1' or '2', as in the ItemType constants) decides
 * what DetailValue returns: the checked flag, the text or the option list.
 */
using System.Collections.Generic;

namespace Peldavia.MapGISCitySvr.PatrolService.DatabaseOper.Model
{
    /// <summary>
    /// 子项的类型（Item.ItemType，DetailValue按它取值）
    /// </summary>
    public static class ItemType
    {
        public const char CheckBox = '0';
        public const char TextBox = '1';
        public const char ComboBox = '2';
    }

    /// <summary>
    /// 子项
    /// </summary>
    public class Item
    {

        public char ItemType
        {
            get;set;
        }

        public bool IsChecked
        {
            get;set;
        }

        /// <summary>
        /// 内容
        /// </summary>
        public string Text
        {
            get;set;
        }

        /// <summary>
        /// checkBox和下拉列表存储这里
        /// </summary>
        public List<string> Options
        {
            get;set;
        }



        /// <summary>
        /// Leaves ItemType at the default char '\0', which matches no case in DetailValue, so the
        /// value reads null until a type is set.
        /// </summary>
        public Item()
        {
        }

        public Item(char type)
        {
            this.ItemType = type;
        }

        public object DetailValue
        {
            get
            {
                // The cases repeat the ItemType constants as char literals, so a constant and its
                // case must be changed together.
                switch (this.ItemType)
                {
                    case '0':
                        return IsChecked;
                    case '1':
                        return Text;
                    case '2':
                        return Options;
                    default:
                        return null;
                }
            }
        }
    }

}
