/*
 * Five custom-variable slots, numbered 0 to 4, which WebEventChunk.SetCustomVariable uses as array
 * indexes.
 */
namespace AlraLioCore
{
    public enum CvNum
    {
        One,
        Two,
        Three,
        Four,
        Five,
    };
}
