/*
 * Internal contract with one read-write property, ViewManagerData, typed as plain object.
 */
namespace SilverlightControlDemoPage
{
    internal interface IViewLifetime
    {
        object ViewManagerData { get; set; }
    }
}
