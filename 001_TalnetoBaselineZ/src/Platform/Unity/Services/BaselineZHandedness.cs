/*
 * Two values naming a hand, left or right; Left is zero.
 */
namespace Talneto.BaselineZ.Platform.Unity.Services
{
    public enum BaselineZHandedness
    {
        Left,
        Right
    }
}
