namespace TorraTor.Models
{
    /// <summary>
    /// Dates are held as strings and amounts as ints. No balance is computed here.
    /// </summary>
    public class RegisterInfoViewModel
    {
        public string RegDate { get; set; }
        public int Cost { get; set; }
        public int Discount { get; set; }
        public int SumPaid { get; set; }
        public string MustPayDate { get; set; }
        public string PrintNote { get; set; }
    }
}
