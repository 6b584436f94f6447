namespace SellaRex
{
    /// <summary>
    /// Product details shared by the screens; pd_title is the caption of their message boxes.
    /// </summary>
    public class Product
    {
        public string pd_title { get; set; } = "SellaRex";
    }
}
