/// <summary>
/// Plain field holders for a receipt validation request and its response, both carrying a nonce.
/// </summary>
public class ReceiptValidationData
{
    public string receipt;
    public string platform;
    public string iapBundleId;
    public string appBundleId;
    public string nonce;
}

public class ReceiptValidationResponse
{
    public string error;
    public string nonce;
    public bool verified;
}
