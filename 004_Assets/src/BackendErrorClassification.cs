/// <summary>
/// Data holder for a backend error's message, classification, type and subtype strings.
/// </summary>
public class BackendErrorClassification {

    public string message;
    public string classification;
    public string type;
    public string subType;

}
