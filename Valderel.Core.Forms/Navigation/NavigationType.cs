/*
 * Lists navigation presentations; every alias below shares the value of Default, Modal or Replace,
 * so it compares equal to that member.
 */
namespace Valderel.Core.Forms.Navigation
{
    public enum NavigationType
    {
        Default,
        Detail,
        Modal,
        Replace,
        /// <summary>
        /// Undefined has value 4, and no alias adds a new value.
        /// </summary>
        Undefined,

        // Noms portés par les pages de Demat : chacun désigne l'une des présentations ci-dessus.
        Standard = Default,
        Page = Default,
        PAGE = Default,
        NavBarPage = Default,
        SimpleNavigationPage = Default,
        Child = Default,
        Slide = Default,
        Animate = Default,
        Discret = Default,
        DirectFull = Default,
        Debug = Default,
        NoHeader = Default,
        BackOff = Default,
        /// <summary>
        /// A switch cannot have case labels for both Popup and Modal, because they are the same
        /// constant.
        /// </summary>
        Popup = Modal,
        PopModal = Modal,
        ModalWithPush = Modal,
        ModalNonCloseable = Modal,
        Root = Replace,
        Current = Replace,
        CleanStack = Replace,
        ClearNavigation = Replace
    }
}
