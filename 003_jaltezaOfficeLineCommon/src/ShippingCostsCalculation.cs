/*
 * Works out shipping costs for a sales document. It turns the document's qualifying lines into a
 * calculation request and picks one row from the calculation's answer. CalculateForDocument runs
 * the steps in a fixed order. It first checks whether the eBay shipping-class table exists,
 * because every position's eBay status depends on that flag. It then filters the lines, looks up
 * each line's seller and shipping class, builds the request, runs the calculation, and chooses the
 * row for the document's carrier and delivery condition. The nested CalculationPosition wraps one
 * document line and carries the eBay seller ID and shipping class that later steps read.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.InteropServices;
using jalteza.Common;
using jalteza.Common.Configuration;
using jalteza.Common.DataAccess;
using jalteza.Common.DataAccess.Extensions;
using jalteza.Common.ShippingCostsCalculation;
using Microsoft.VisualBasic;
using Sagede.Core.Tools;
using Sagede.OfficeLine.Engine;
using Sagede.OfficeLine.Wawi.BelegEngine;
using Sagede.OfficeLine.Wawi.Tools;

namespace jalteza.OfficeLine.Common
{
  [ComVisible(false)]
  public class ShippingCostsCalculation
  {
    /// <summary>
    /// When the calculation yields no rows, this returns an empty result with default values. The
    /// eBay flag and the maximum shipping class are copied only into a result that has a chosen
    /// row.
    /// </summary>
    public ShippingCostsCalculationResult CalculateForDocument(IOfficeLineClientContext clientContext, Beleg document)
    {
      var ebayIsInstalled = CheckIfEbayIsInstalled(clientContext);
      var positions = GetPositionsForCalculation(clientContext, document.Positionen, ebayIsInstalled);
      var calculationRequest = CreateCalculationRequest(clientContext, document, positions);
      var calculationResult = GetCalculationResult(clientContext, calculationRequest);
      var bestMatchingShippingCostResult = FindBestMatchingShippingCostResult(document, calculationResult);
      var hasEbaySalesPositions = positions.Any(pos => pos.IsEbayPosition);
      // DefaultIfEmpty makes the maximum 0 when no line qualifies, so Max does not throw on an
      // empty sequence.
      var maxForwardingClass = positions.Select(pos => pos.ShippingClass).DefaultIfEmpty().Max();
      return CreateCalculationResult(bestMatchingShippingCostResult, hasEbaySalesPositions, maxForwardingClass);
    }
    
    
    /// <summary>
    /// Treats eBay as installed when the table LBebayVersandklassen exists in the database schema.
    /// When it does not, every eBay lookup further down is skipped.
    /// </summary>
    private static bool CheckIfEbayIsInstalled(IOfficeLineClientContext clientContext)
    {
      return clientContext.DataContext.LookupExists("1", "INFORMATION_SCHEMA.TABLES", string.Format("TABLE_NAME = 'LBebayVersandklassen'"));
    }

    /// <summary>
    /// Copies the currency, customer group and delivery country and postal code from the document
    /// into the request, then adds one item per qualifying position. The payment condition is taken
    /// only when the document has exactly one payment-condition entry; with none or several, the
    /// fixed literal is sent.
    /// </summary>
    private static CalculationRequest CreateCalculationRequest(IOfficeLineClientContext clientContext, Beleg document, List<CalculationPosition> positions)
    {
      var calculationRequest = new CalculationRequest
      {
        ClientId = clientContext.ClientId,
        CurrencyCode = document.Wkz,
        CustomerGroup = document.Kontogruppe,
        ShippingCountryCode = document.A1Land,
        ShippingPostalCode = document.A1Postleitzahl,
        PaymentCondition = document.ZKDs.Count == 1 ? document.ZKDs[0].Zkd : "XXXXXXXXX"
      };

      foreach (var position in positions)
      {
        // Weight and price are sent per unit, so the line totals are divided by the quantity; the
        // earlier filter on Menge > 0 keeps the divisor positive. Example: quantity 4, total
        // weight 10, total price 100 and discount 10 give a weight of 2.5 and a unit price of
        // 22.5.
        calculationRequest.Items.Add(new CalculationRequestItem
        {
          ShippingClass = position.ShippingClass,
          Quantity = position.DocumentPosition.Menge,
          Weight = position.DocumentPosition.VKGesamtgewicht / position.DocumentPosition.Menge,
          UnitPrice = (position.DocumentPosition.Gesamtpreis - position.DocumentPosition.RabattBetrag) / position.DocumentPosition.Menge
        });
      }

      return calculationRequest;
    }
    

    /// <summary>
    /// Keeps only item and accessory lines that have an item number and a positive quantity. It
    /// then drops lines flagged as accessory in USER_Zubehoer, unless they belong to an eBay sale
    /// whose seller bills shipping for accessories. Shipping classes are filled last, after
    /// creation has set the seller IDs, because the eBay class lookup filters on the seller.
    /// </summary>
    private static List<CalculationPosition> GetPositionsForCalculation(IOfficeLineClientContext clientContext, BelegPositionCollection positions, bool ebayIsInstalled)
    {
      var validPositions = positions.Where(p => (p.Positionstyp == Positionstyp.Artikel || p.Positionstyp == Positionstyp.Zubehoer) && (!string.IsNullOrEmpty(p.Artikelnummer) && p.Menge > 0))
                                    .Select(p => CalculationPosition.CreateFromDocumentPosition(clientContext, p, ebayIsInstalled))
                                    .ToList();

      validPositions = validPositions.Where(p => !p.IstZubehoer || p.GetEbayBillShippingCostsForAccessorySetting(clientContext)).ToList();

      FillShippingClassesOfPositions(clientContext, validPositions);

      return validPositions;
    }

    private static void FillShippingClassesOfPositions(IOfficeLineClientContext clientContext, List<CalculationPosition> positions)
    {
      foreach (var position in positions)
      {
        position.ShippingClass = GetShippingClassIdForPosition(clientContext, position);
      }
    }

    /// <summary>
    /// An eBay-specific class wins when one is found; otherwise the class comes from the item's
    /// USER_Versandklasse field.
    /// </summary>
    private static int GetShippingClassIdForPosition(IOfficeLineClientContext clientContext, CalculationPosition position)
    {
      var shippingClass = TryGetEbayShippingClass(clientContext, position);
      return shippingClass ?? TryGetItemShippingClass(clientContext, position);
    }

    /// <summary>
    /// Returns null for non-eBay lines, so the caller falls back to the item's own class.
    /// </summary>
    private static int? TryGetEbayShippingClass(IOfficeLineClientContext clientContext, CalculationPosition position)
    {
      if (!position.IsEbayPosition)
      {
        return null;
      }

      using (new OpenConnectionContainer(clientContext.DbConnection))
      using (var cmd = clientContext.DbConnection.CreateCommand())
      {
        cmd.CommandType = CommandType.Text;
        // Rows with SellerID or AuspraegungID set to -1 act as wildcards. Sorting both columns in
        // descending order puts a row for the exact seller and variation ahead of the wildcard
        // rows whenever those IDs are above -1. TOP 1 then takes that first row.
        cmd.CommandText = @"
SELECT TOP 1
    Versandklasse
FROM LBebayVersandklassen
WHERE   Artikelnummer = @ItemNo
    AND Mandant = @ClientID
    AND (SellerID = @SellerId OR SellerID = -1)
    AND (AuspraegungID = @VariationID OR AuspraegungID = -1)
ORDER BY SellerID DESC, AuspraegungID DESC
";
        cmd.AppendAnsiStringParameter("ItemNo", 31, position.DocumentPosition.Artikelnummer);
        cmd.AppendInt16Parameter("ClientID", clientContext.ClientId);
        cmd.AppendInt32Parameter("SellerID", position.EbaySellerId);
        cmd.AppendInt32Parameter("VariationID", position.DocumentPosition.AuspraegungsHandle);

        using (var reader = cmd.ExecuteReader())
        {
          if (reader.Read())
          {
            return reader.GetInt32("Versandklasse");
          }
        }
      }

      return null;
    }

    /// <summary>
    /// Reads USER_Versandklasse from KHKArtikel for the line's item number and the current client.
    /// The filter text is built with ToSqlString on the item number.
    /// </summary>
    private static int TryGetItemShippingClass(IOfficeLineClientContext clientContext, CalculationPosition position)
    {
      return clientContext.DataContext.LookupInt32("USER_Versandklasse", "KHKArtikel", "Artikelnummer="+position.DocumentPosition.Artikelnummer.ToSqlString() + " AND Mandant="+clientContext.ClientId.ToString());
    }

    /// <summary>
    /// Picks a row in three steps. First, the first row whose shipper and shipping type equal the
    /// document's Versand and Lieferbedingung, ignoring case. Otherwise, the first row marked as
    /// default. Otherwise, the first row of any kind. Returns null only when the result has no
    /// rows.
    /// </summary>
    private static CalculationResultItem FindBestMatchingShippingCostResult(Beleg document, CalculationResult calculationResult)
    {
      var row = calculationResult.Rows.Where(r => string.Compare(document.Versand, r.Shipper, StringComparison.OrdinalIgnoreCase) == 0 && string.Compare(document.Lieferbedingung, r.ShippingType, StringComparison.OrdinalIgnoreCase) == 0).FirstOrDefault();
      if (row == null)
      {
        row = calculationResult.Rows.Where(r => r.IsDefault).FirstOrDefault();
      }

      if (row == null)
      {
        row = calculationResult.Rows.FirstOrDefault();
      }

      return row;
    }

    private static ShippingCostsCalculationResult CreateCalculationResult(CalculationResultItem calculationResultItem,
                                                                          bool hasEbaySalesPosition, int maxForwardingClass)
    {
      var result = new ShippingCostsCalculationResult();

      if (calculationResultItem == null)
      {
        return result;
      }

      result.HasEbaySalesPositions = hasEbaySalesPosition;
      result.MaxForwardingClass = maxForwardingClass;

      result.Carrier = calculationResultItem.Shipper;
      result.DeliveryCondition = calculationResultItem.ShippingType;
      result.AdditionId = calculationResultItem.AdditionId;
      result.TotalForwardingCharges = calculationResultItem.ShippingCosts;

      return result;
    }
    
    /// <summary>
    /// This is an instance member and virtual, so a derived class can supply the calculation result
    /// instead of running jalteza.Common's ShippingCostsCalculation.
    /// </summary>
    internal virtual CalculationResult GetCalculationResult(IClientContext clientContext, CalculationRequest calculationRequest)
    {
      var ebayShippingCostsCalculation = new jalteza.Common.ShippingCostsCalculation.ShippingCostsCalculation(clientContext);
      return ebayShippingCostsCalculation.Calculate(calculationRequest);
    }


    /// <summary>
    /// Wraps one document line. The eBay flag given at creation gates every eBay property, so when
    /// eBay is absent the line is never treated as an eBay sale and no eBay query runs.
    /// </summary>
    private class CalculationPosition
    {
      private readonly bool _ebayIsInstalled;

      private CalculationPosition(BelegPosition documentPosition, bool ebayIsInstalled)
      {
        DocumentPosition = documentPosition;
        _ebayIsInstalled = ebayIsInstalled;
      }

      public BelegPosition DocumentPosition { get; }

      public bool IstZubehoer
      {
        // ConvertToBool counts only 1 and -1 as true, so any other number or any non-numeric value
        // means the line is not an accessory.
        get { return ConvertToBool(DocumentPosition.UserProperties["USER_Zubehoer"].Value) == true; }
      }

      /// <summary>
      /// Set after creation by FillShippingClassesOfPositions; it stays 0 until then.
      /// </summary>
      public int ShippingClass { get; set; }


      /// <summary>
      /// A line counts as an eBay sale only when eBay is installed and both the eBay item ID and
      /// transaction ID user fields are non-empty.
      /// </summary>
      public bool IsEbayPosition
      {
        get
        {
          if (!_ebayIsInstalled)
          {
            return false;
          }

          return !string.IsNullOrEmpty(EbayAuctionId) && !string.IsNullOrEmpty(EbayTransactionId);
        }
      }

      /// <summary>
      /// Filled by FillEbaySellerId during creation. It remains 0 when the line is not an eBay sale
      /// or when no LBebaySales row matches.
      /// </summary>
      public int EbaySellerId { get; private set; }

      private string EbayAuctionId
      {
        get { return _ebayIsInstalled ? ConvertToString(DocumentPosition.UserProperties["USER_ebayId"].Value) : null; }
      }

      private string EbayTransactionId
      {
        get { return _ebayIsInstalled ? ConvertToString(DocumentPosition.UserProperties["USER_eBayTransaction"].Value) : null; }
      }

      /// <summary>
      /// Returns true only for eBay lines whose seller row in LBebaySellers has
      /// VersandkostenZubehoer set to -1. Non-eBay lines, a missing seller row and any other value
      /// give false.
      /// </summary>
      public bool GetEbayBillShippingCostsForAccessorySetting(IOfficeLineClientContext clientContext)
      {
        if (!IsEbayPosition)
        {
          return false;
        }

        using (new OpenConnectionContainer(clientContext.DbConnection))
        using (var cmd = clientContext.DbConnection.CreateCommand())
        {
          cmd.CommandType = CommandType.Text;
          cmd.CommandText = @"
SELECT
    VersandkostenZubehoer
FROM LBebaySellers
WHERE   SellerID = @SellerID
    AND Mandant = @ClientID
";
          cmd.AppendInt32Parameter("SellerID", EbaySellerId);
          cmd.AppendInt16Parameter("ClientID", clientContext.ClientId);

          using (var reader = cmd.ExecuteReader())
          {
            if (reader.Read())
            {
              return reader.GetInt16("VersandkostenZubehoer") == -1;
            }
          }
        }

        return false;
      }

      /// <summary>
      /// The constructor is private, so code outside this class builds positions through this
      /// factory, which looks up the seller ID before the position is used.
      /// </summary>
      public static CalculationPosition CreateFromDocumentPosition(IOfficeLineClientContext clientContext, BelegPosition documentPosition, bool ebayIsInstalled)
      {
        var position = new CalculationPosition(documentPosition, ebayIsInstalled);
        FillEbaySellerId(clientContext, position);
        return position;
      }

      private static void FillEbaySellerId(IOfficeLineClientContext clientContext, CalculationPosition position)
      {
        if (!position.IsEbayPosition)
        {
          return;
        }

        using (new OpenConnectionContainer(clientContext.DbConnection))
        using (var cmd = clientContext.DbConnection.CreateCommand())
        {
          cmd.CommandType = CommandType.Text;
          cmd.CommandText = @"
SELECT
    SellerID
FROM LBebaySales
WHERE   ItemID = @ItemID
    AND TransactionID = @TransactionID
    AND Mandant = @ClientID
";
          cmd.AppendAnsiStringParameter("ItemID", 50, position.EbayAuctionId);
          cmd.AppendAnsiStringParameter("TransactionID", 50, position.EbayTransactionId);
          cmd.AppendInt16Parameter("ClientID", clientContext.ClientId);

          using (var reader = cmd.ExecuteReader())
          {
            if (reader.Read())
            {
              // Takes the first matching sale row; any further rows for the same item and
              // transaction are ignored.
              position.EbaySellerId = reader.GetInt32("SellerID");
            }
          }
        }
      }
    }
    
    
    /// <summary>
    /// Example: "-1" is numeric, converts to -1, and its absolute value of 1 gives true. The value
    /// 2, or text such as "yes", gives false.
    /// </summary>
    private static bool ConvertToBool(object value)
    {
      if (!Information.IsNumeric(value))
      {
        return false;
      }

      return Math.Abs(Convert.ToInt32(value)) == 1;
    }

    private static string ConvertToString(object value)
    {
      // Maps DBNull to null, so callers can test the value with string.IsNullOrEmpty.
      return value != DBNull.Value ? Convert.ToString(value) : null;
    }
  }
}
