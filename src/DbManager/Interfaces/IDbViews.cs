using Common.Model;
using Common.Model.Filter;
using Common.Service.ServiceModel.Views.ViewMeatControl;

namespace DbManager.Interfaces
{
    /// <summary>
    /// Read-only views over items, supplier references and meat controls.
    /// GetCount has one overload per view, picked by the filter type.
    /// </summary>
    public interface IDbViews
    {
        ViewItemReferenceModel GetViewItemReferenceModel(GetViewItemReferenceRequest request);
        ViewItemReferenceModel[] GetViewItemReferenceModels(ViewItemReferencesFilter filter);
        int GetCount(ViewItemReferencesFilter filter);

        ViewItemModel GetViewItemModel(GetViewItemRequest request);
        ViewItemModel[] GetViewItemModels(ViewItemsFilter filter);
        int GetCount(ViewItemsFilter filter);

        ViewMeatControlModel[] GetViewMeatControls(ViewMeatControlsFilter filter);
        int GetCount(ViewMeatControlsFilter filter);
    }
}
