using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using Common.Model;

namespace DbManager.DbOperatons.Model
{
    /// <summary>
    /// The stored document: the columns of DocumentsModel, with its lines and supplier as relations.
    /// </summary>
    public class Document : DocumentsModel
    {
        public List<DocumentLinesModel> DocumentLines { get; set; } = new List<DocumentLinesModel>();
        [ForeignKey(nameof(SupplierId))]
        public SupplierModel Suppliers { get; set; }
    }
}
