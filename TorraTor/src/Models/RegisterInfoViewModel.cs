/*
 * Holds a registration's date, cost, discount, amount paid, due date and print note.
 */
namespace TorraTor.Models
{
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
