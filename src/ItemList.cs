/*
 * Builds sample lists of a given size: item i gets "lower i", "UPPER i" and NegativeInt -i. A size
 * of zero or less gives an empty list.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace SilverlightControlDemoPage
{
    //ItemList simply builds a list of example Items
    public class ItemList : List<Item>
    {
        public ItemList(int size)
        {
            for (int i = 0; i < size; ++i)
            {
                Add(new Item("lower " + i, "UPPER " + i, -i, i + 1));
            }
        }
    }

    //An IeoItem List
    public class IeoItemList : List<Item>
    {
        public IeoItemList(int size)
        {
            for (int i = 0; i < size; ++i)
            {
                Add(new IeoItem("lower " + i, "UPPER " + i, -i, i + 1));
            }
        }
    }

    //An IdeiIeoItem List
    public class IdeiIeoItemList : List<IdeiIeoItem>
    {
        public IdeiIeoItemList(int size)
        {
            for (int i = 0; i < size; ++i)
            {
                // PositiveInt is i % 5, so items 0 to 4 have PositiveInt equal to -NegativeInt and
                // carry the object-level int error; item 5 gets 0 and -5, which pass.
                Add(new IdeiIeoItem("lower " + i, "UPPER " + i, -i, i % 5));
            }
        }
    }
}
