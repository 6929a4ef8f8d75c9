using System;
using System.Collections.Generic;
using System.Reflection;

namespace HelperLibrary
{
    public static class ReflectionHelper
    {
        // Get inner properties i.e. myObject.P1.P2.P3.P4 etc
        // ussage: double val = Convert.ToDouble((myObject as object).GetPropValue("P1.P2.P3.P4"));
        public static object GetPropValue(this object obj, string propName)
        {
            // A path like "P1.P2" walks nested properties; a single name throws if the property is
            // missing.
            var nameParts = propName.Split('.');
            if (nameParts.Length == 1)
            {
                return obj.GetType().GetProperty(propName).GetValue(obj, null);
            }

            foreach (var part in nameParts)
            {
                // In a dotted path, a null link or an unknown name returns null instead of
                // throwing.
                if (obj == null) { return null; }

                Type type = obj.GetType();
                PropertyInfo info = type.GetProperty(part);
                if (info == null) { return null; }

                obj = info.GetValue(obj, null);
            }
            return obj;
        }

        // Assign to internal properties i.e. myObject.P1.P2.P3.P4 = object etc
        public static void SetPropValue(this object target, string propName, object value)
        {
            var nameParts = propName.Split('.');
            // Walks every part but the last to reach the owner object; a missing link throws.
            for (int i = 0; i < nameParts.Length - 1; i++)
            {
                PropertyInfo propertyToGet = target.GetType().GetProperty(nameParts[i]);
                target = propertyToGet.GetValue(target, null);
            }
            PropertyInfo propertyToSet = target.GetType().GetProperty(nameParts[nameParts.Length - 1]);
            propertyToSet.SetValue(target, value);
        }

        // get all properties whose type is contained in listOfTypes
        // returns as a Dictionary<string,object> where string is the property name and value is the content
        public static Dictionary<string, object> GetDictionaryOfProperties(this object obj, List<Type> listOfTypes)
        {
            var dictionary = new Dictionary<string, object>();
            Type type = obj.GetType();
            PropertyInfo[] props = type.GetProperties();
            foreach (var propertyInfo in props)
            {
                // Matches exact property types only; derived types are not included.
                if (listOfTypes.Contains(propertyInfo.PropertyType))
                {
                    // Indexed properties would throw here because no index arguments are passed.
                    object val = propertyInfo.GetValue(obj, new object[] { });
                    dictionary.Add(propertyInfo.Name, val);
                }
            }

            return dictionary;
        }
    }
}
