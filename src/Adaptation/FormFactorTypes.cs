/*
 * The form factors of a device's screen, from small to large, that InfoDevice picks from the settings.
 */
namespace Cyvatix.Adaptation
{
    public enum FormFactorTypes
    {
        SMALL,
        MEDIUM,
        LARGE
    }
}
