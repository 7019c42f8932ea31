using System;
using System.Reflection;

namespace SyleTia.Classes.UIReader;

/// <summary>
/// Détache tous les abonnés des événements CLR d'un objet (champs délégués de sa classe et de ses
/// classes de base), pour que les handlers ne gardent pas un contrôle démonté en vie.
/// </summary>
public static class EventHandlerRemover
{
    public static void RemoveAllEventHandlers(object target)
    {
        if (target == null)
            return;
        for (Type type = target.GetType(); type != null && type != typeof(object); type = type.BaseType)
        {
            foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly))
            {
                if (typeof(Delegate).IsAssignableFrom(field.FieldType) && !field.IsInitOnly)
                    field.SetValue(target, null);
            }
        }
    }
}
