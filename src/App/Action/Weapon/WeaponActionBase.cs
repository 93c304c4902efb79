/*
 * Serves as the base for weapon motions: it stores the WeaponParameter handed over by the owner,
 * and Start calls the subclass Setup. Setup reads _WeaponParam, so the parameter must be delivered
 * before Start runs.
 */
using UnityEngine;
using UnityGame.Core;
using UnityGame.Utility;

namespace UnityGame.App.Action.Weapon
{
    /// <summary>
    /// 武器の動き
    /// </summary>
    public abstract class WeaponActionBase : ActionBase, IDeliveryWeaponParameter
    {
        #region プライベートフィールド

        /// <summary>
        /// 武器のパラメータ
        /// </summary>
        protected WeaponParameter _WeaponParam;

        #endregion

        public void SetDelivaryWeaponParameter(WeaponParameter param)
        {
            _WeaponParam = param;
        }

        private void Start()
        {
            Setup();
        }

        protected abstract void Setup();
    }
}
