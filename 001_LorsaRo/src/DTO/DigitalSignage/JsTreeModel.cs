namespace LorsaRo.DTO.DigitalSignage;

/// <summary>Represents a single node in a jsTree JSON response.</summary>
public class JsTreeModel
{
    /// <summary>Initializes a new instance of the <see cref="JsTreeModel"/> class.</summary>
    /// <param name="id">Unique node identifier.</param>
    /// <param name="parent">Parent node identifier ("#" for top-level nodes).</param>
    /// <param name="text">Node display text.</param>
    /// <param name="icon">URI of the node icon.</param>
    /// <param name="state">Node state dictionary (opened, selected, disabled…) with boolean values.</param>
    /// <param name="li_attr">HTML attributes applied to the &lt;li&gt; element.</param>
    /// <param name="a_attr">HTML attributes applied to the &lt;a&gt; anchor element.</param>
    public JsTreeModel(string id, string parent, string text, string icon,
        Dictionary<string, bool> state, Dictionary<string, string> li_attr, Dictionary<string, string> a_attr)
    {
        // The dictionaries are stored as the same references that were passed in, so later changes
        // by the caller show in the node.
        this.id = id; this.parent = parent; this.text = text; this.icon = icon;
        // The lowercase property names match jsTree's node fields when serialized with default
        // naming.
        this.state = state; this.li_attr = li_attr; this.a_attr = a_attr;
    }

    /// <summary>Gets or sets the node identifier.</summary>
    public string id { get; set; }

    /// <summary>Gets or sets the parent node identifier.</summary>
    public string parent { get; set; }

    /// <summary>Gets or sets the node display text.</summary>
    public string text { get; set; }

    /// <summary>Gets or sets the icon URI.</summary>
    public string icon { get; set; }

    /// <summary>Gets or sets the node state dictionary.</summary>
    public Dictionary<string, bool> state { get; set; }

    /// <summary>Gets or sets HTML attributes applied to the list-item element.</summary>
    public Dictionary<string, string> li_attr { get; set; }

    /// <summary>Gets or sets HTML attributes applied to the anchor element.</summary>
    public Dictionary<string, string> a_attr { get; set; }
}
