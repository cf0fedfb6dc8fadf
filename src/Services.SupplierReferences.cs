/*
 * Supplier references go through the IDbItems data-access interface rather than a
 * supplier-specific one. Each handler makes one call on it, and exceptions are logged and returned
 * in the response type.
 */
using Common.Helper;
using Common.Service.ServiceModel.SupplierReference;
using DbManager;
using DbManager.Interfaces;
using System;

namespace Server.FenvoRia
{
    public partial class Services
    {
        /// <summary>
        /// Lists references for one supplier, chosen by request.SupplierId.
        /// </summary>
        public GetSuppRefResponse Any(GetSuppRefRequest request)
        {
            try
            {
                DbManager.DbManager.Instance<IDbItems>(out var db);
                return new GetSuppRefResponse(db.GetSupplierRefernceModels(request.SupplierId));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return new GetSuppRefResponse(ex);
            }
        }
        /// <summary>
        /// Passes SuppRefModel to AddItemReference and returns its result.
        /// </summary>
        public AddItemReferenceResponse Any(AddItemReferenceRequest request)
        {
            try
            {
                DbManager.DbManager.Instance<IDbItems>(out var db);
                return new AddItemReferenceResponse(db.AddItemReference(request.SuppRefModel));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return new AddItemReferenceResponse(ex);
            }
        }
    }
}
