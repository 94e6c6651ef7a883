using System.Linq;

namespace almost
{
    /// <summary>
    /// Seed lookup: a seed is a StrainItem whose weed field names the weed it grows into.
    /// </summary>
    public class WeedDB : Singleton<WeedDB>
    {
        /// <summary>
        /// A seed is returned as it is; for a weed, the seed whose weed it is (null if none).
        /// </summary>
        public StrainItem GetSeed(StrainItem strain)
        {
            if (strain == null || strain.weed != null)
                return strain;
            return Singleton<DB>.Instance.dataBase.GetAllItems().OfType<StrainItem>().FirstOrDefault(x => x.weed == strain);
        }
    }
}
