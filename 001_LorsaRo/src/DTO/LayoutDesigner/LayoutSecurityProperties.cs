namespace LorsaRo.DTO.LayoutDesigner;

/// <summary>Security metadata associated with a layout file (stored as .properties sidecar).</summary>
public class LayoutSecurityProperties
{
    /// <summary>List of user identifiers allowed to use this layout.</summary>
    public List<string> layoutAllowedUserList { get; set; }

    /// <summary>List of site names allowed to use this layout.</summary>
    public List<string> layoutAllowedSiteList { get; set; }

    /// <summary>List of profile names allowed to use this layout.</summary>
    public List<string> layoutAllowedProfilList { get; set; }

    /// <summary>Creation date/time.</summary>
    public DateTime layoutCreationDateTime { get; set; }

    /// <summary>Full server path to the layout file.</summary>
    public string layoutFullPath { get; set; }

    /// <summary>Layout display name.</summary>
    public string layoutName { get; set; }

    /// <summary>Layout description.</summary>
    public string layoutDescription { get; set; }

    /// <summary>Identifier of the user who created the layout.</summary>
    public string layoutCreatorIdentifier { get; set; }

    /// <summary>Last update date/time.</summary>
    public DateTime layoutUpdateDateTime { get; set; }

    /// <summary>Identifier of the user who last modified the layout.</summary>
    public string layoutUpdaterIdentifier { get; set; }

    /// <summary>Serialized layout properties string.</summary>
    public string layoutProperties { get; set; }

    /// <summary>Layout status flag (0 = inactive, 1 = active).</summary>
    public int layoutStatus { get; set; }
}

/// <summary>Represents a widget defined in the layout designer.</summary>
public class WidgetDef
{
    /// <summary>Unique widget identifier.</summary>
    public string Id { get; set; }

    /// <summary>Widget type (image, video, text, rss, clock, weather…).</summary>
    public string Type { get; set; }

    /// <summary>Whether this widget can be modified.</summary>
    public bool ModifAllowed { get; set; }

    /// <summary>Security and metadata properties of the widget.</summary>
    public WidgetSecurityProperties WidgetProperties { get; set; }
}

/// <summary>Security metadata for a single widget.</summary>
public class WidgetSecurityProperties
{
    /// <summary>Layout name this widget belongs to.</summary>
    public string layoutName { get; set; }

    /// <summary>Layout description.</summary>
    public string layoutDescription { get; set; }

    /// <summary>Serialized widget properties.</summary>
    public string layoutProperties { get; set; }

    /// <summary>User identifiers allowed to modify this widget.</summary>
    public List<string> layoutAllowedUserList { get; set; }

    /// <summary>Profile names allowed to modify this widget.</summary>
    public List<string> layoutAllowedProfilList { get; set; }

    /// <summary>Site names allowed to modify this widget.</summary>
    public List<string> layoutAllowedSiteList { get; set; }

    /// <summary>Creation date/time.</summary>
    public DateTime layoutCreationDateTime { get; set; }

    /// <summary>Creator identifier.</summary>
    public string layoutCreatorIdentifier { get; set; }

    /// <summary>Last update date/time.</summary>
    public DateTime layoutUpdateDateTime { get; set; }

    /// <summary>Last updater identifier.</summary>
    public string layoutUpdaterIdentifier { get; set; }
}
