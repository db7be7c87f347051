namespace TA.Primer.MWC
{
    /// <summary>
    /// Player for link-label controls. The program holds none of its actions, so every action
    /// answers that the command is not available.
    /// </summary>
    public class LinkLable : MWCAAPlayer
    {
        public override string PlayAction(bool IsPerformAction)
        {
            return global::TA.Player.Properties.GlobalResources.CmdNotAvailableInCurrProduct;
        }
    }
}
