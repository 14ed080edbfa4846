/*
 * Holds the options parsed from the command line as plain settable properties, with no checks on
 * their values. CommandLineHandler copies ProjectList and the three processing flags once, when it
 * is constructed, so later changes to the flags do not reach it.
 */
using System.Collections.Generic;

namespace AlroVex.SI.UI.Classes
{
    internal class ParserResults
    {
        private string _projectToOpen;
        private List<string> _projectList;
        private bool _processSites;
        private bool _processNetworks;
        private bool _processASSIGNs;

        public string ProjectToOpen
        {
            get
            {
                return _projectToOpen;
            }
            set
            {
                _projectToOpen = value;
            }
        }

        /// <summary>
        /// This list must not be null. CommandLineHandler iterates it outside any try block on its
        /// background thread, so a null list would throw there.
        /// </summary>
        public List<string> ProjectList
        {
            get
            {
                return _projectList;
            }
            set
            {
                _projectList = value;
            }
        }

        public bool ProcessSites
        {
            get
            {
                return _processSites;
            }
            set
            {
                _processSites = value;
            }
        }

        public bool ProcessNetworks
        {
            get
            {
                return _processNetworks;
            }
            set
            {
                _processNetworks = value;
            }
        }

        public bool ProcessASSIGNs
        {
            get
            {
                return _processASSIGNs;
            }
            set
            {
                _processASSIGNs = value;
            }
        }
    }
}
