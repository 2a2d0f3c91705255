/*
 * Flat display record for a class list row. Its two computed properties turn Cost and FirstCost
 * into discount text and a visibility flag. Both use the same FirstCost > Cost test, so the text
 * is non-empty exactly when DiscountVisible is true.
 */
namespace TorraTor.Models
{
    public class ListView_ClassInfo
    {
        public int ClassID { get; set; }
        public string ClassCode { get; set; }
        public string TermNo { get; set; }
        public string TeacherName { get; set; }
        public string ClassType { get; set; }
        public byte ClassTypeID { get; set; }
        public string ClassPeriodType { get; set; }
        public string ClassNo { get; set; }
        public bool BoysGirls { get; set; }
        public int Cost { get; set; }
        public int FirstCost { get; set; }
        public string DiscountDesc { get; set; }
        public string StartDate { get; set; }
        public string ClassDaysTimes { get; set; }
        public string BranchTitle { get; set; }
        public bool IsOnline { get; set; }

        public string DiscountStr
        {
            get
            {
                // When FirstCost equals or is below Cost there is no discount, and an empty string
                // is returned.
                if (FirstCost > Cost)
                {
                    int Discount = FirstCost - Cost;
                    // The decimal cast prevents integer division, which would give 0 for any
                    // partial discount.
                    decimal Percent = ((decimal)Discount / FirstCost) * 100;
                    // Worked example: FirstCost 1000000 and Cost 750000 give Discount 250000,
                    // shown as "250,000", and Percent 25, shown as "25". The "#0.##" format shows
                    // at most two decimals and drops trailing zeros.
                    string DiscountText = "تخفیف: " + Discount.ToString("###,##0") + " ریال معادل " + Percent.ToString("#0.##") + "%";
                    // The description line is added only when DiscountDesc is neither null nor
                    // empty.
                    if (!string.IsNullOrEmpty(DiscountDesc))
                    {
                        DiscountText += "\nبابت: " + DiscountDesc;
                    }
                    // The amount still to pay is always the last line of the text.
                    DiscountText += "\nقابل پرداخت: " + Cost.ToString("###,##0") + " ریال";
                    return (DiscountText);
                }
                else { return (""); }
            }
        }
        public bool DiscountVisible
        {
            get
            {
                return (FirstCost > Cost);
            }
        }
    }
}
