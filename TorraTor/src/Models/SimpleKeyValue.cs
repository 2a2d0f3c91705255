/*
 * Minimal pair of an int key and a string value.
 */
namespace TorraTor.Models
{
    public class SimpleKeyValue
    {
        public int key { get; set; }
        public string value { get; set; }
    }
}
