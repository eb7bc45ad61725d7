/*
 * Collects email addresses typed into an input field and keeps them in a text file under the
 * persistent data path, one address per line. Awake loads the stored list, so AddEmail must not
 * run before it. Each accepted address is appended and the whole list rewritten, then the field is
 * cleared and shaken with punch tweens as feedback. ToggleVisible flips visibility through a
 * FadingUI on the same object.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

namespace Jalmeria
{
    public class NewsletterPanel : MonoBehaviour
    {
        /// <summary>
        /// Set from the constructor, so it points at the most recently constructed panel.
        /// </summary>
        public static NewsletterPanel Instance;

        public InputField emailInput;
        /// <summary>
        /// Null until Load runs in Awake; keeps entries in the order they were added, duplicates
        /// included.
        /// </summary>
        private List<string> emails;

        public NewsletterPanel()
        {
            Instance = this;
        }

        private void Awake()
        {
            Load();
        }

        public void AddEmail(InputField input)
        {
            // Empty text is ignored, so nothing is saved or animated.
            if (input.text != string.Empty && input.text != null)
            {
                emails.Add(input.text);
                // Rewrites the whole file on each addition rather than appending to it.
                Save();
                input.text = string.Empty;

                input.transform.DOPunchScale(new Vector3(1.2f, 1.2f), 2f, 10, 1f);
                input.transform.DOPunchRotation(new Vector3(0f, 0f, 2f), 5f, 10, 1f);
                input.transform.DOPunchPosition(new Vector3(20f, 10f), 2f, 10, 1f, false);
            }
        }

        public void OnButtonPressed()
        {
            AddEmail(emailInput);
        }

        private void Load()
        {
            if (File.Exists(SavePath))
            {
                emails = new List<string>(File.ReadAllLines(SavePath));
            }
            else
            {
                emails = new List<string>();
            }
        }

        private void Save()
        {
            File.WriteAllLines(SavePath, emails.ToArray());
        }

        private string SavePath
        {
            get
            {
                return Application.persistentDataPath + "/Newsletter.bleigh";
            }
        }

        public void ToggleVisible()
        {
            // Fades out when active and fades in otherwise; both paths need a FadingUI component
            // on this object.
            if (gameObject.activeInHierarchy)
            {
                GetComponent<FadingUI>().FadeOut();
            }
            else
            {
                GetComponent<FadingUI>().FadeIn();
            }
        }

        private void DisplayEmailsInConsole()
        {
            string emailString = string.Empty;
            foreach (string email in emails)
            {
                emailString += email + Environment.NewLine;
            }

            Debug.Log(emailString);
        }
    }
}
