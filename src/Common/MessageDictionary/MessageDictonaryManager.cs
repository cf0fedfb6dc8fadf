using System.Collections.Generic;

namespace Common.MessageDictionary
{
    /// <summary>
    /// The Italian names of enum values shown to users, by enum name and value name.
    /// </summary>
    public class MessageDictonaryManager
    {
        private static readonly MessageDictonaryManager _instance = new MessageDictonaryManager();
        private static readonly Dictionary<string, string> _names = new Dictionary<string, string>
        {
            ["KitchenRectificationType.StornoRectification"] = "Storno",
            ["KitchenRectificationType.VariationRectification"] = "Variazione",
        };

        public static MessageDictonaryManager Instance() => _instance;

        public string GetNameFromEnumValue(string enumName, string value) => _names.TryGetValue(enumName + "." + value, out var name) ? name : null;
    }
}
