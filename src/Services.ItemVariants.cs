/*
 * Exposes item variants through ServiceStack. Each Any overload resolves IDbItemVariant through
 * DbManager.Instance and passes it one part of the request: an ID for a single variant, a Filter
 * for lists and counts, one ItemVariantModel to save, or an ItemVariantsModels collection to
 * delete. Results are wrapped in the matching response type, and exceptions are logged and
 * returned inside that same type.
 */
using System;
using Common.Service.ServiceModel;
using DbManager;
using ServiceStack;
using Logger = Common.Helper.Logger;

namespace Server.FenvoRia
{
    public partial class Services : ServiceStack.Service
    {
        public GetItemVariantResponse Any(GetItemVariantRequest request)
        {
            try
            {
                DbManager.DbManager.Instance(out DbManager.Interfaces.IDbItemVariant dbItemVariant);

                // A single variant is looked up by request.ID alone, and no Filter applies to this
                // lookup.
                return new GetItemVariantResponse(dbItemVariant.GetItemVariant(request.ID));
            }
            catch (Exception e)
            {
                Logger.Error(e);

                return new GetItemVariantResponse(e);
            }
        }

        public GetItemVariantsResponse Any(GetItemVariantsRequest request)
        {
            try
            {
                DbManager.DbManager.Instance(out DbManager.Interfaces.IDbItemVariant dbItemVariant);

                return new GetItemVariantsResponse(dbItemVariant.GetItemVariants(request.Filter));
            }
            catch (Exception e)
            {
                Logger.Error(e);

                return new GetItemVariantsResponse(e);
            }
        }

        public GetItemVariantCountResponse Any(GetItemVariantCountRequest request)
        {
            try
            {
                DbManager.DbManager.Instance(out DbManager.Interfaces.IDbItemVariant dbItemVariant);

                // GetCount takes the same Filter as GetItemVariants, so sending one filter to both
                // calls gives a count that matches the listing's selection.
                return new GetItemVariantCountResponse(dbItemVariant.GetCount(request.Filter));
            }
            catch (Exception e)
            {
                Logger.Error(e);

                return new GetItemVariantCountResponse(e);
            }
        }

        public AddOrUpdateItemVariantResponse Any(AddOrUpdateItemVariantRequest addOrUpdate)
        {
            try
            {
                DbManager.DbManager.Instance(out DbManager.Interfaces.IDbItemVariant dbItemVariant);

                // AddOrUpdateItemVariant chooses between insert and update from the model it
                // receives; this handler does not inspect the model.
                return new AddOrUpdateItemVariantResponse(dbItemVariant.AddOrUpdateItemVariant(addOrUpdate.ItemVariantModel));
            }
            catch (Exception e)
            {
                Logger.Error(e);

                return new AddOrUpdateItemVariantResponse(e);
            }
        }

        public DeleteItemVariantsResponse Any(DeleteItemVariantsRequest delete)
        {
            try
            {
                DbManager.DbManager.Instance(out DbManager.Interfaces.IDbItemVariant dbItemVariant);

                // Deletion takes full models here, whereas the group endpoints take IDs.
                return new DeleteItemVariantsResponse(dbItemVariant.DeleteItemVariants(delete.ItemVariantsModels));
            }
            catch (Exception e)
            {
                Logger.Error(e);

                return new DeleteItemVariantsResponse(e);
            }
        }
    }
}
