// Temporary: Services.17.cs (GetKitchenBoard) calls flattenCategories of Services.18.cs, which
// joins the build with issue 11. Delete this file when Services.18.cs joins.
using System;
using System.Collections.Generic;
using Common.Model;

namespace Server.FenvoRia
{
    public partial class Services
    {
        Dictionary<long, ItemsCategoryModel> flattenCategories(ItemsCategoryModel[] nodes) => throw new NotImplementedException();
    }
}
