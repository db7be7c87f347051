namespace Automation.Core.Shared.Enums
{
    /// <summary>
    /// Certificate levels of the product, from the free one up to Diamond.
    /// </summary>
    public enum CertificateTypes
    {
        Free,
        Silver,
        Gold,
        Platinum,
        Diamond
    }
}
