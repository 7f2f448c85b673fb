namespace Valderel.Core.Forms.Triggers
{
    using Controls;
    using Xamarin.Forms;

    /// <summary>
    /// The set active panel action.
    /// </summary>
    public class SetActivePanelAction : TriggerAction<VisualElement>
    {
        /// <summary>
        /// Gets or sets the panel index.
        /// </summary>
        public int PanelIndex { get; set; } = -1;

        /// <summary>
        /// It is in this tigger action's job to set the current switcher active panel index.
        /// </summary>
        /// <param name="sender">
        /// An instance of a <see cref="VisualElement"/> which can be <see cref="VisualElement.Parent"/> or not.
        /// </param>
        protected override void Invoke(VisualElement sender)
        {
            // The search starts at the parent, so a sender that is itself the multi-panel page is
            // not found and the action does nothing.
            ValderelMultiPanelPage parent = sender.Parent.GetParent<ValderelMultiPanelPage>();

            if (parent == null)
            {
                return;
            }

            int index = this.PanelIndex;

            // A value of -1 means no panel index was given, and the target is derived from where
            // the sender sits.
            if (index == -1)
            {
                if (sender is ValderelMultiPanelBackButton)
                {
                    // A back button goes to the previous panel: on panel 2 it activates panel 1.
                    // On panel 0 the result is -1.
                    index = ((ValderelMultiPanelBackButton)sender).PanelIndex - 1;
                }
                else
                {
                    int panelIndex = -1;
                    Element panel = sender;

                    // Walks up from the sender until it reaches an element listed in the panels.
                    // The sender must lie inside a panel, and every ancestor on the way must be a
                    // view, or the cast fails.
                    while ((panelIndex = parent.Panels.IndexOf((View)panel)) < 0)
                    {
                        panel = panel.Parent;
                    }

                    // Any other sender goes forward one panel: a control inside panel 1 activates
                    // panel 2.
                    index = panelIndex + 1;
                }
            }

            parent.ActivePanelIndex = index;
        }
    }
}
