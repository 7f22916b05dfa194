/*
 * Reads the Description attribute of an enum value by reflection on the field that the value's
 * ToString names. When the attribute is absent it falls back to that name, so a member without the
 * attribute returns its own name.
 */
using System;
using System.Reflection;
using System.ComponentModel;

namespace Sitecore.Ooyala.Manager.Helpers
{
  using Constants;
  using Data;
  using Data.Fields;
  using Data.Items;
  using Data.Managers;

  public class Helper
  {
    #region Public methods

    public static string GetEnumDescription(Enum currentEnum)
    {
      string retval;
      FieldInfo field = currentEnum.GetType().GetField(currentEnum.ToString());

      DescriptionAttribute descriptionAttribute =
          (DescriptionAttribute)Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute));

      if (descriptionAttribute != null)
      {
        retval = descriptionAttribute.Description;
      }
      else
      {
        retval = currentEnum.ToString();
      }

      return retval;
    }

    #endregion
  }
}
