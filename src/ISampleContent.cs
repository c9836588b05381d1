/*
 * Contract with one member: a parameterless GetXamlCode method that implementers answer with a
 * string.
 */
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Browser;
using Jolt;
using Jolt.Test.Serializers;

namespace SilverlightControlDemoPage
{
    public interface ISampleContent
    {
        string GetXamlCode();
    }
}
