/*
 * Three-valued enum: Closed, Active and Resolved, numbered 0, 1 and 2.
 */
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media.Animation;
using System.Windows;

namespace SilverlightControlDemoPage
{
	public enum Status
	{
		Closed,
		Active,
		Resolved,
	}
}
