namespace TA.Primer.MWC
{
    /// <summary>
    /// Player for edit-box controls. The program holds none of its actions, so every action
    /// answers that the command is not available.
    /// </summary>
    public class TextBox : MWCAAPlayer
    {
        public override string PlayAction(bool IsPerformAction)
        {
            return global::TA.Player.Properties.GlobalResources.CmdNotAvailableInCurrProduct;
        }
    }
}
