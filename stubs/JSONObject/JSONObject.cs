// Replacement for the JSONObject asset (the members UpdateNotifier calls); parsing is handed to System.Text.Json.
using System.Collections.Generic;
using System.Text.Json;

/// <summary>
/// A parsed JSON value: an object's fields become child JSONObjects; a string's text (or a number's
/// or boolean's literal) is in <c>str</c>. Text that is not JSON gives an object with no fields.
/// </summary>
public class JSONObject
{
    public string str;
    private readonly Dictionary<string, JSONObject> fields = new Dictionary<string, JSONObject>();

    public JSONObject(string text) : this(Parse(text))
    {
    }

    private JSONObject(JsonElement element)
    {
        if (element.ValueKind == JsonValueKind.Object)
        {
            foreach (JsonProperty property in element.EnumerateObject())
            {
                fields[property.Name] = new JSONObject(property.Value);
            }
        }
        else if (element.ValueKind == JsonValueKind.String)
        {
            str = element.GetString();
        }
        else if (element.ValueKind == JsonValueKind.Number || element.ValueKind == JsonValueKind.True || element.ValueKind == JsonValueKind.False)
        {
            str = element.GetRawText();
        }
    }

    /// <summary>The named field, or null when there is none.</summary>
    public JSONObject this[string index]
    {
        get { JSONObject field; fields.TryGetValue(index, out field); return field; }
        set { fields[index] = value; }
    }

    public bool HasField(string name)
    {
        return fields.ContainsKey(name);
    }

    private static JsonElement Parse(string text)
    {
        try { return JsonSerializer.Deserialize<JsonElement>(text ?? string.Empty); }
        catch (JsonException) { return default(JsonElement); }
    }
}
