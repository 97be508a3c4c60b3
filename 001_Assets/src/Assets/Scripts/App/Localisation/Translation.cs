/*
 * Holds one string's translations into five non-English languages as read-only properties, with
 * serialized fields in a Serializable class so Unity can store them.
 */
using UnityEngine;

namespace Assets.Scripts.App.Localisation
{
    [System.Serializable]
    public class Translation
    {
        [SerializeField] private string _french;
        [SerializeField] private string _german;
        [SerializeField] private string _spanish;
        [SerializeField] private string _russian;
        [SerializeField] private string _portuguese;

        /// <summary>
        /// Argument order matters: French, German, Spanish, Russian, Portuguese, matching the table
        /// in StringLocaliser.
        /// </summary>
        public Translation(string french, string german, string spanish, string russian, string portuguese)
        {
            _french = french;
            _german = german;
            _spanish = spanish;
            _russian = russian;
            _portuguese = portuguese;
        }

        public string French
        {
            get { return _french; }
        }

        public string German
        {
            get { return _german; }
        }

        public string Spanish
        {
            get { return _spanish; }
        }

        public string Russian
        {
            get { return _russian; }
        }

        public string Portuguese
        {
            get { return _portuguese; }
        }
    }
}
