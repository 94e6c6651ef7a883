using System.Linq;
using UnityEngine;

namespace almost
{
    /// <summary>
    /// Joint lookup: the joint variant of a paper's joint, rolled with a strain.
    /// </summary>
    public class JointDB : Singleton<JointDB>
    {
        /// <summary>
        /// The JointItem of the same joint base (the paper joint's base, or the paper joint
        /// itself) and strain; null with an error when the database holds none.
        /// </summary>
        public JointItem GetJointItem(JointItem paperJoint, StrainItem strain)
        {
            if (paperJoint == null || strain == null)
                return null;
            JointItem jointBase = paperJoint.jointBase != null ? paperJoint.jointBase : paperJoint;
            JointItem joint = Singleton<DB>.Instance.dataBase.GetAllItems().OfType<JointItem>()
                .FirstOrDefault(x => x.strain == strain && (x.jointBase == jointBase || x == jointBase));
            if (joint == null)
                Debug.LogError($"No joint of {jointBase.ID} with strain {strain.ID} in the database");
            return joint;
        }
    }
}
