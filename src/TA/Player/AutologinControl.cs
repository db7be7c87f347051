/*
 * Plain data holder with three public fields and no methods or validation.
 */
namespace TA.Player
{
   public class AutologinControl
    {
       public string TaskName;
       public string ApplicationPath;
       public int LogOfforLock; 
    }
}
