/*
 * Defines a serializable alert with a Show method that takes a completion callback, and a modal
 * variant that holds a header and a description. When shown, the modal variant opens a closable,
 * middle-positioned modal window with the default button set.
 */
using System;
using UnityEngine;
using Zalvevex.Common.GUI;

namespace Zalvevex.Common
{
    [Serializable]
    public abstract class Alert
    {
        public abstract void Show(Action completed);

        protected Alert()
        {

        }
    }

    [Serializable]
    public class ModalAlert : Alert
    {
        /// <summary>
        /// SerializeField lets Unity serialize these private fields, so a configured alert keeps
        /// its text.
        /// </summary>
        [SerializeField]
        private string _description;
        [SerializeField]
        private string _header;

        public ModalAlert(string header, string description)
            : base()
        {
            _header = header;
            _description = description;
        }

        public override void Show(Action completed)
        {
            // Show never calls completed itself; it passes it on as the window's OnClosed handler.
            ModalWindowParams modalWindowParams = new ModalWindowParams()
            {
                Content = _description,
                Header = _header,
                Position = ModalWindowPosition.Middle,
                CloseEnable = true,
                OnClosed = completed
            };

            ModalManager.PushWindow().Show(modalWindowParams, new ButtonSetUp[] { ButtonSetUp.Default });
        }
    }
}
