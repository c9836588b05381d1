/*
 * Five list types, each a List of one platform enum that fills itself in its constructor with a
 * fixed set of that enum's values in a fixed order. The types share no state and need no call
 * order, and each new instance builds its own list.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows;
using System.ComponentModel;

namespace SilverlightControlDemoPage
{
    /// <summary>
    /// Holds all five DataGridLengthUnitType values, Auto through Star; anything enumerating the
    /// list sees them in this order.
    /// </summary>
    public class DataGridLengthUnitTypes : List<DataGridLengthUnitType>
    {
        public DataGridLengthUnitTypes()
        {
            base.Add(DataGridLengthUnitType.Auto);
            base.Add(DataGridLengthUnitType.Pixel);
            base.Add(DataGridLengthUnitType.SizeToCells);
            base.Add(DataGridLengthUnitType.SizeToHeader);
            base.Add(DataGridLengthUnitType.Star);
        }
    }

    public class FlowDirections : List<FlowDirection>
    {
        public FlowDirections()
        {
            // Just these two adds, so the list always has exactly two entries.
            base.Add(FlowDirection.LeftToRight);
            base.Add(FlowDirection.RightToLeft);
        }
    }

    public class ScrollBarVisibilities : List<ScrollBarVisibility>
    {
        public ScrollBarVisibilities()
        {
            base.Add(ScrollBarVisibility.Auto);
            base.Add(ScrollBarVisibility.Disabled);
            base.Add(ScrollBarVisibility.Hidden);
            base.Add(ScrollBarVisibility.Visible);
        }
    }

    public class DataGridHeadersVisibilities : List<DataGridHeadersVisibility>
    {
        public DataGridHeadersVisibilities()
        {
            base.Add(DataGridHeadersVisibility.All);
            base.Add(DataGridHeadersVisibility.Row);
            base.Add(DataGridHeadersVisibility.Column);
            base.Add(DataGridHeadersVisibility.None);
        }
    }
    /// <summary>
    /// AtBeginning is never added, so the list holds only None and AtEnd.
    /// </summary>
    public class NewItemPlaceholderPositions : List<NewItemPlaceholderPosition>
    {
        public NewItemPlaceholderPositions()
        {
            base.Add(NewItemPlaceholderPosition.None);
            base.Add(NewItemPlaceholderPosition.AtEnd);
        }
    }

}
