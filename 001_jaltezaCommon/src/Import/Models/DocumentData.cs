using System;
using System.Collections.Generic;

namespace jalteza.Common.Import.Models
{
    /// <summary>
    /// Shared shape of sales and purchase documents. The type, currency and payment condition are
    /// fixed at construction; the collections and addresses are created empty and only their
    /// contents change.
    /// </summary>
    public abstract class DocumentData<TDocumentLineData, TDocumentDiscount, TDocumentAddition, TDocumentAdditions>
        where TDocumentLineData : DocumentLineData
        where TDocumentDiscount : DocumentDiscount
        where TDocumentAddition : DocumentAddition
        where TDocumentAdditions : DocumentAdditions<TDocumentAddition>, new()
    {
        protected DocumentData(string documentType, string currencyCode, string paymentCondition)
        {
            this.DocumentType = documentType;
            this.CurrencyCode = currencyCode;
            // The date defaults to the local date at the moment of creation, not at import time.
            this.DocumentDate = DateTime.Today;
            this.PaymentCondition = paymentCondition;

            this.UserFields = new UserFields();

            this.ShippingAddress = new PostalAddress();
            this.InvoiceAddress = new PostalAddress();

            // This is why TDocumentAdditions needs new(): the base creates the typed additions
            // list itself.
            this.Additions = new TDocumentAdditions();
            this.Discounts = new List<TDocumentDiscount>();
            this.Lines = new List<TDocumentLineData>();
        }

        /// <summary>
        /// Gets or sets the document id
        /// </summary>
        public int?          Id { get; set; }
        /// <summary>
        /// Gets or sets the document matchcode
        /// </summary>
        public string        DocumentMatchcode { get; set; }
        /// <summary>
        /// Gets or sets the document type code
        /// </summary>
        public string        DocumentType { get; }
        /// <summary>
        /// Gets or sets the reference number (Leistungsnummer)
        /// </summary>
        public string        ReferenceNumber { get; set; }
        /// <summary>
        /// Gets or sets the reference mark (Referenzmarke)
        /// </summary>
        public string        ReferenceMark { get; set; }
        /// <summary>
        /// Gets or sets the foreign currency rate (Fremdwährungskurs)
        /// </summary>
        public double?       ForeignCurrencyRate { get; set; }
        /// <summary>
        /// Gets or sets the payment condition code (Zahlungskondition)
        /// </summary>
        public string        PaymentCondition { get; }
        /// <summary>
        /// Gets or sets the foreign currency code
        /// </summary>
        public string        CurrencyCode { get; }
        /// <summary>
        /// Gets or sets the company code
        /// </summary>
        public short?        CompanyCode { get; set; }
        /// <summary>
        /// Gets or sets the language
        /// </summary>
        public string        Language { get; set; }
        /// <summary>
        /// Gets or sets the shipper code
        /// </summary>
        public string        Shipper { get; set; }
        /// <summary>
        /// Gets or sets the shipping type code
        /// </summary>
        public string        ShippingType { get; set; }
        /// <summary>
        /// Gets or sets the invoice address
        /// </summary>
        public PostalAddress InvoiceAddress { get; }
        /// <summary>
        /// Gets or sets the shipping address
        /// </summary>
        public PostalAddress ShippingAddress { get; }
        /// <summary>
        /// Gets or sets the document date
        /// </summary>
        public DateTime      DocumentDate { get; set; }
        /// <summary>
        /// Gets or sets the memo
        /// </summary>
        public string        Memo { get; set; }
        /// <summary>
        /// Gets or sets the userfields
        /// </summary>
        public UserFields    UserFields { get; }
        /// <summary>
        /// Gets or sets the document additions
        /// </summary>
        public TDocumentAdditions          Additions { get; }
        /// <summary>
        /// Gets or sets the document lines
        /// </summary>
        public IList<TDocumentLineData>    Lines { get; }
        /// <summary>
        /// Gets or sets the document discounts
        /// </summary>
        public IList<TDocumentDiscount>    Discounts { get; }
        /// <summary>
        /// Gets or sets a custom object
        /// </summary>
        public object        Tag { get; set; }
    }
}
