/*
 * Exercises the converters and the IdeiIeoItem validation and edit rules directly, with no page or
 * driver started. Most tests take one item from a fresh IdeiIeoItemList(8), set properties, and
 * check what IDataErrorInfo or IEditableObject report afterwards. No test shares state with
 * another, so they run in any order.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using SilverlightControlDemoPage;
using Xunit;

namespace SilverlightControlDemoPage.Tests
{
    /// <summary>
    /// The rules under the jobs that need no running screen: converters and the demo items' validation and editing.
    /// </summary>
    public class RuleTests
    {
        /// <summary>
        /// Covers the outcomes of DictionaryToStyleConverter: a key present in the dictionary, a
        /// null dictionary, a parameter that is not a string, and a string that names no entry.
        /// </summary>
        [Fact]
        public void ThemeConverterGivesTheNamedStyleAndRefusesBadParameters()
        {
            DictionaryToStyleConverter converter = new DictionaryToStyleConverter();
            Style red = new Style(typeof(FrameworkElement));
            Dictionary<string, Style> theme = new Dictionary<string, Style> { { "buttonStyle", red } };

            // Assert.Same requires the very Style instance stored under the key, not an equal one.
            Assert.Same(red, converter.Convert(theme, typeof(Style), "buttonStyle", CultureInfo.InvariantCulture));
            Assert.Null(converter.Convert(null, typeof(Style), "buttonStyle", CultureInfo.InvariantCulture));
            // An int parameter is refused with ArgumentException, while an unknown string key
            // surfaces the dictionary's KeyNotFoundException.
            Assert.Throws<ArgumentException>(() => converter.Convert(theme, typeof(Style), 5, CultureInfo.InvariantCulture));
            Assert.Throws<KeyNotFoundException>(() => converter.Convert(theme, typeof(Style), "sliderStyle", CultureInfo.InvariantCulture));
        }

        [Fact]
        public void BoolToVisibilityMapsOnlyCollapsedBackToFalse()
        {
            BoolToVisibilityConverter converter = new BoolToVisibilityConverter();

            // Convert maps true to Visible and false to Collapsed; ConvertBack is checked for both
            // of those values.
            Assert.Equal(Visibility.Visible, converter.Convert(true, typeof(Visibility), null, CultureInfo.InvariantCulture));
            Assert.Equal(Visibility.Collapsed, converter.Convert(false, typeof(Visibility), null, CultureInfo.InvariantCulture));
            Assert.Equal(false, converter.ConvertBack(Visibility.Collapsed, typeof(bool), null, CultureInfo.InvariantCulture));
            Assert.Equal(true, converter.ConvertBack(Visibility.Visible, typeof(bool), null, CultureInfo.InvariantCulture));
        }

        [Fact]
        public void ItemPropertiesReportTheirErrors()
        {
            // Item 7 of the eight generated items starts with no object-level error, which the
            // edits below then leave alone while each property breaks its own rule.
            IdeiIeoItem item = new IdeiIeoItemList(8)[7];
            IDataErrorInfo errors = item;
            Assert.Null(errors.Error);

            // Each assignment breaks exactly one property rule: a capital letter in the lowercase
            // string, a negative PositiveInt, a positive NegativeInt and lowercase letters in
            // UppercaseString.
            item.LowercaseString = "Lower 7";
            item.PositiveInt = -3;
            item.NegativeInt = 4;
            item.UppercaseString = "upper";

            Assert.Equal("Uppercase letters are not allowed.", errors["LowercaseString"]);
            Assert.Equal("Negative numbers are not allowed.", errors["PositiveInt"]);
            Assert.Equal("Positive numbers are not allowed.", errors["NegativeInt"]);
            Assert.Equal("Lowercase letters are not allowed.", errors["UppercaseString"]);
            // A property name with no rule yields null, not an error text or an exception.
            Assert.Null(errors["Unknown"]);
        }

        [Fact]
        public void ItemObjectRulesCompareItsProperties()
        {
            IdeiIeoItemList items = new IdeiIeoItemList(8);
            // Item 3 is generated with NegativeInt equal to minus PositiveInt, so its object-level
            // Error is set without any edit.
            Assert.Equal("NegativeInt cannot be the negative of PositiveInt", ((IDataErrorInfo)items[3]).Error);

            IdeiIeoItem item = items[7];
            // The item's lowercase string is "lower 7" (see the edit test), so "LOWER 7" differs
            // from it only in case, the pair the object rule rejects.
            item.UppercaseString = "LOWER 7";
            Assert.Equal("LowercaseString and UppercaseString cannot differ only in capitalization.", ((IDataErrorInfo)item).Error);

            // A default-constructed item starts with NegativeInt -1 and passes every object rule.
            IdeiIeoItem added = new IdeiIeoItem();
            Assert.Equal(-1, added.NegativeInt);
            Assert.Null(((IDataErrorInfo)added).Error);
        }

        [Fact]
        public void CancelEditRestoresTheValuesOfTheLastBeginEdit()
        {
            IdeiIeoItem item = new IdeiIeoItemList(8)[7];
            IEditableObject editable = item;

            // BeginEdit snapshots the current values; CancelEdit puts back both changed
            // properties, "lower 7" and PositiveInt 2.
            editable.BeginEdit();
            item.LowercaseString = "lower 70";
            item.PositiveInt = 4;
            editable.CancelEdit();
            Assert.Equal("lower 7", item.LowercaseString);
            Assert.Equal(2, item.PositiveInt);

            editable.BeginEdit();
            item.NegativeInt = -9;
            // EndEdit commits the change, so the later CancelEdit has no snapshot to restore and
            // -9 stays.
            editable.EndEdit();
            editable.CancelEdit();
            Assert.Equal(-9, item.NegativeInt);
        }
    }
}
