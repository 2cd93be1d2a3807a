namespace TallaBex
{
    // allineamento di testo ed etichetta in un box, il numero viaggia nel comando UI dell'host
    public enum allineamento
    {
        UPPER_LEFT,
        UPPER,
        UPPER_RIGHT,
        LEFT,
        CENTER,
        RIGHT,
        LOWER_LEFT,
        LOWER,
        LOWER_RIGHT
    }
}
