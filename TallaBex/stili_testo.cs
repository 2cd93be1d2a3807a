namespace TallaBex
{
    // stile del testo di un box, il numero viaggia nel comando UI dell'host
    public enum stili_testo
    {
        STYLE_BOLD,
        STYLE_REGULAR,
        STYLE_ITALIC,
        STYLE_FIXED_REGULAR,
        STYLE_FIXED_BOLD,
        STYLE_FIXED_ITALIC,
        STYLE_BIG_BOLD,
        STYLE_BIG_REGULAR,
        STYLE_BIG_ITALIC
    }
}
