/*
 * Turns an argument array into a ParserResults object that says which categories to process, which
 * projects to list and which project to open. ParseOptions walks the arguments in order, matching
 * each one exactly against a fixed set of switches. Any other argument goes to Interpret, which
 * reads the shared _mode field to choose where it belongs. Because of this, the meaning of a plain
 * argument depends on the last mode-setting switch before it.
 */
using System.Collections.Generic;

namespace AlroVex.SI.UI.Classes
{
    /// <summary>
    /// This class controls the interpretation of command-line arguments to the application
    /// </summary>
    class CommandLineParser
    {
        /// <summary>
        /// Decides where Interpret puts a plain argument. None is the default value of the field,
        /// so plain arguments become the project to open until -p or -projects appears.
        /// </summary>
        enum CLIMode
        {
            None,
            ProjectList
        }

        /// <summary>
        /// ProjectList starts out as an empty list, so Interpret can add to it without a null
        /// check.
        /// </summary>
        public CommandLineParser()
        {
            ParserResults = new ParserResults();
            ParserResults.ProjectList = new List<string>();
        }

        /// <summary>
        /// Example: "-p A B -s C" gives ProjectList [A, B], ProcessSites true and ProjectToOpen C.
        /// Switches are matched case-sensitively, so "-S" is treated as a plain argument.
        /// </summary>
        public void ParseOptions(string[] args)
        {
            foreach (string arg in args)
            {
                switch (arg)
                {
                    case "-all":
                    case "-a":
                        ParserResults.ProcessSites = true;
                        ParserResults.ProcessNetworks = true;
                        break;
                    case "-s":
                    case "-sites":
                        ParserResults.ProcessSites = true;
                        _mode = CLIMode.None;
                        break;
                    case "-n":
                    case "-networks":
                        ParserResults.ProcessNetworks = true;
                        _mode = CLIMode.None;
                        break;
                    case "-assigns":
                        ParserResults.ProcessASSIGNs = true;
                        _mode = CLIMode.None;
                        break;
                    // Changes only the mode, so each following plain argument is added as a
                    // project until a switch that resets the mode.
                    case "-p":
                    case "-projects":
                        _mode = CLIMode.ProjectList;
                        break;
                    default:
                        Interpret(arg);
                        break;
                }
            }
        }

        CLIMode _mode;

        void Interpret(string arg)
        {
            switch (_mode)
            {
                case CLIMode.ProjectList:
                    ParserResults.ProjectList.Add(arg);
                    break;

                // Each plain argument in this mode overwrites the last one, so only the final
                // plain argument is kept.
                case CLIMode.None:
                    ParserResults.ProjectToOpen = arg;
                    break;
            }
        }


        ParserResults _parserResults;

        public ParserResults ParserResults
        {
            get
            {
                return _parserResults;
            }
            set
            {
                _parserResults = value;
            }
        }
    }
}
