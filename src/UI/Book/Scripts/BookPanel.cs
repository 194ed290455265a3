/*
 * Switches the spell book between two pages: each Navigate method shows one page and hides the
 * other.
 */
using UnityEngine;

namespace UI.Book.Scripts
{
    public class BookPanel : MonoBehaviour
    {
        [SerializeField] private GameObject abilityPage;
        [SerializeField] private GameObject settingsPage;

        public void NavigateToAbility()
        {
            abilityPage.SetActive(true);
            settingsPage.SetActive(false);
        }

        public void NavigateToSettings()
        {
            abilityPage.SetActive(false);
            settingsPage.SetActive(true);
        }
    }
}
