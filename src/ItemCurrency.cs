/*
 * Currency resource item; the PSICurrency block declared beside it has no fields.
 */
using System;

[Serializable]
public class ItemCurrency : ItemResource
{
    
    #region variable

    public PSICurrency PSICurrency = new PSICurrency();

    #endregion

}

[Serializable]
public class PSICurrency
{
    
}
