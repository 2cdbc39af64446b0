using System;
using System.ComponentModel;
using System.Reflection;

namespace WeldaTix.Model.Rapport
{
    static class EnumGetDescription
    {
        /// <summary>
        /// Retourne la description d'une valeur d'énumération, ou son nom si elle n'en a pas
        /// </summary>
        public static string GetDescription(this Enum enumObj)
        {
            FieldInfo champ = enumObj.GetType().GetField(enumObj.ToString());
            object[] attributs = champ.GetCustomAttributes(false);
            if (attributs.Length == 0)
                return enumObj.ToString();
            DescriptionAttribute description = attributs[0] as DescriptionAttribute;
            return description.Description;
        }
    }
}
