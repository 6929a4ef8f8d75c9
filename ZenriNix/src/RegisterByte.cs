/*
 * Marks which part of a register a setting uses: the high byte, the low byte or the whole word.
 */
namespace ZenriNix
{
    public enum RegisterByte
    {
        HighByte,
        LowByte,
        Word
    }
}
