/*
 * Opens the given URL through Application.OpenURL, so UI events can call it.
 */
using UnityEngine;

namespace Jalmeria
{
namespace UI
{
    public class URLOpener : MonoBehaviour
    {
        public void OpenURL(string url)
        {
            Application.OpenURL(url);
        }   
    }
}    
}
