/*
 * Extension methods that edit the Attribut bitmask of a booking: ClearAttribute zeroes the whole
 * mask, and the other methods pass an enum's integer value to BitOperations.SetBit to switch one
 * bit on or off. Calling ClearAttribute first and then activating bits gives a mask that holds
 * only those bits.
 */
using Sagede.Core.Tools;
using Sagede.OfficeLine.Rewe.Buchungsautomat;
using Sagede.OfficeLine.Rewe.Buchungsautomat.Transaktion;

namespace jalteza.OfficeLine.Common.Financial
{
    internal static class BuchungExtensions
    {
        public static void ClearAttribute(this Buchung booking)
        {
            booking.Attribut = 0;
        }

        public static void ActivateAttribute(this Buchung booking, BuchungsEigenschaften attribute)
        {
            booking.ActivateAttribute((int)attribute);
        }

        public static void ActivateAttribute(this Buchung booking, BuchungsMimik attribute)
        {
            booking.ActivateAttribute((int)attribute);
        }

        /// <summary>
        /// Both public overloads end here, so values of BuchungsEigenschaften and BuchungsMimik
        /// address bits in the same Attribut mask.
        /// </summary>
        private static void ActivateAttribute(this Buchung booking, int attribute)
        {
            booking.Attribut = BitOperations.SetBit(booking.Attribut, attribute, true);
        }

        public static void DeactivateAttribute(this Buchung booking, BuchungsMimik attribute)
        {
            booking.Attribut = BitOperations.SetBit(booking.Attribut, (int)attribute, false);
        }
    }
}
