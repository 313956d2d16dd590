/*
 * Result of ParseStreetAndNumber: street, house number and outcome state.
 */
namespace jalteza.Common.Address
{
    public class ParsedStreet
    {
        public string Street { get; set; }
        public string Number { get; set; }
        public ParseState State { get; set; }
    }
}
