/*
 * Names the six kinds of document that a DocumentsModel or a DocumentsFilter carries, each with an
 * explicit number.
 */
namespace Common.Enum
{
    public enum DocumentType
    {
        RECEIPT = 0,
        SUPPLIER_INVOICE = 1,
        SUPPLIER_PACKING_SLIP = 2,
        CUSTOMER_INVOICE = 3,
        CUSTOMER_PACKING_SLIP = 4,
        CUSTOMER_CREDIT_NOTE = 5
    }
}
