
/// <summary>
/// Adds nothing to SMBase, so its mood value and expiry stay 0.
/// </summary>
public class SMExpectation : SMBase {



    public SMExpectation()
    {
    }
}
