using System.ComponentModel.DataAnnotations.Schema;
using Common.Enum;

namespace Common.Model
{
    public class ItemsCategoryModel
    {
        public long ID { get; set; }
        public string Description { get; set; }
        public CategoryType CategoryType { get; set; }
        public long? MainCategory { get; set; }
        public bool IsSubCategory { get; set; }
        public long? PrinterId { get; set; }
        public bool SkipKitchenPrint { get; set; }
        public byte[] Image { get; set; }
        /// <summary>
        /// The children of this category, built when the tree is read.
        /// </summary>
        [NotMapped]
        public ItemsCategoryModel[] SubCategories { get; set; }
    }
}
