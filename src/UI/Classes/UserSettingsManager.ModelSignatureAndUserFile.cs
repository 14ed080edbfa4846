/*
 * Chooses which model the application uses, keeps that choice in the machine registry and the user
 * options, and keeps the recent-file list and the user settings file in step with the shared
 * _context. InitiateModelSignature reads the user and standard signatures from the registry and
 * falls back to the saved option and then to the first non-user model, resetting the lane options
 * whenever it falls back from a named user model. SaveModelSignature writes both registry values,
 * and the two writers open the same key for writing. The recent-file cleanup and the XML save and
 * load all work on _context.
 */
using AlroVex.SI.Resources;
using AlroVex.SI.UI.UserSettings;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Intrinsics.X86;
using System.Windows.Documents;
using System.Xml.Linq;
using static System.Net.WebRequestMethods;

namespace AlroVex.SI.UI.Classes
{
    public static partial class UserSettingsManager
    {
        #region Model Signature

        /// <summary>
        /// Picks the model in this order: a non-empty user model signature from the registry, then
        /// the standard (interface) signature, then the saved model of the user settings, then the
        /// first non-user model. The lane options are reset whenever the user model could not be used.
        /// </summary>
        private static void InitiateModelSignature()
        {
            bool resetLaneOptions = false;
            Model model = null;
            try
            {
                // The key is opened read-only; when it is absent, key is null, both lookups below
                // yield null, and the choice falls through to the saved options.
                using (Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(SIResourceManager.GetStringResource("stringRegKeySI")))
                {
                    string userModelSignature = key?.GetValue(SIResourceManager.GetStringResource("stringRegKeySIUserModelSignature")) as string;    // Note that this value might be empty (not null)

                    if (!String.IsNullOrEmpty(userModelSignature))
                    {
                        model = SIResourceManager.GetModel(userModelSignature);
                        // A user signature that names no known model counts as a failed user
                        // choice, so the lane options are reset later even if a fallback is found.
                        resetLaneOptions = model == null;
                    }

                    if (model == null)
                    {
                        string interfaceSignature = key?.GetValue(SIResourceManager.GetStringResource("stringRegKeySIModelSignature")) as string;

                        model = !String.IsNullOrEmpty(interfaceSignature) ? SIResourceManager.GetModel(interfaceSignature) : null;

                        // Where the registry names no model (no installer's key), the model of
                        // the saved user settings is kept while it still exists.
                        if (model == null)
                        {
                            model = SIResourceManager.GetModel(UserOptions.Model_signature);
                        }

                        if (model == null)
                        {
                            model = SIResourceManager.Models.FirstOrDefault(m => !m.Usermodel);
                            resetLaneOptions = true;
                        }
                    }

                    // The registry is rewritten only when the option already matches. For example,
                    // option "A" and chosen "A" writes the registry, but option "A" and chosen "B"
                    // only updates the option to "B".
                    if (UserOptions.Model_signature == model.Signature)
                    {
                        SaveModelSignature(model);
                    }
                    else
                    {
                        UserOptions.Model_signature = model.Signature;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure is rethrown with only the inner
                // message, so the original exception type and stack trace are lost.
                throw new Exception(String.Format("Model Signature initiation failed.{0}{1}",
                                                  Environment.NewLine,
                                                  ex.Message));
            }

            // The two options are set as a pair so they agree, and the pair depends on whether the
            // chosen model's site is Hcm.
            if (resetLaneOptions)
            {
                // Make circulating lane lines option compatible with circulating lane symbols option

                if (model.ModelSite.Hcm)
                {
                    UserOptions.Circulating_lane_lines = 0;
                    UserOptions.Circulating_lane_arrows = 2;
                }
                else
                {
                    UserOptions.Circulating_lane_lines = 2;
                    UserOptions.Circulating_lane_arrows = 0;
                }
            }
        }

        internal static void SaveModelSignature(string signature)
        {
            // Matching is by substring, so the first model in Models order whose signature
            // contains the text is saved; nothing happens when none matches.
            Model model = SIResourceManager.Models.FirstOrDefault(m => m.Signature.Contains(signature));

            if (model != null)
            {
                SaveModelSignature(model);
            }
        }

        internal static void SaveModelSignature(Model model)
        {
            // When user selects a model, interface level is revised

            if (model.Usermodel)
            {
                WriteUserModelSignatureToRegistry(model.Signature);

                // A user model is stored together with the first non-user model as its standard
                // signature, so InitiateModelSignature can still fall back to it.
                Model interfaceModel = SIResourceManager.Models.FirstOrDefault(m => !m.Usermodel);

                if (interfaceModel != null)
                {
                    WriteStandardModelSignatureToRegistry(interfaceModel.Signature);
                }
            }
            else
            {
                // The empty value marks that no user model is chosen; InitiateModelSignature
                // treats an empty value the same as a missing one.
                WriteUserModelSignatureToRegistry("");
                WriteStandardModelSignatureToRegistry(model.Signature);
            }
        }

        internal static void WriteStandardModelSignatureToRegistry(string signature)
        {
            try
            {
                // The key is opened for writing. If it is absent or cannot be written, the error,
                // including the null key, is dropped by the empty catch.
                using (Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(SIResourceManager.GetStringResource("stringRegKeySI"), true))
                {
                    key.SetValue(SIResourceManager.GetStringResource("stringRegKeySIModelSignature"), signature);
                }


            }
            catch
            { }
        }

        internal static void WriteUserModelSignatureToRegistry(string signature)
        {
            try
            {
                using (Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(SIResourceManager.GetStringResource("stringRegKeySI"), true))
                {
                    // The value name here is a literal, while the standard signature's name comes
                    // from a string resource.
                    key.SetValue("UserModelSignature", signature);
                }
            }
            catch
            { }
        }

        #endregion

        #region File MRU list

        private static void RemoveInvalidFilesFromMRUList()
        {
            // We know for sure that some files are misssing because we tried to load them!

            try
            {
                // Every entry's position is first raised by one. When no file turns out to be
                // missing, the early return below leaves those raised values in place.
                _context.Mrulists.OrderBy(o => o.Position).ToList().ForEach(o => o.Position = ++o.Position);

                // An entry is invalid when File.Exists returns false for its stored filename.
                var mruInvalidFiles = _context.Mrulists.Where(i => !System.IO.File.Exists(i.Filename)).ToList();

                if (!mruInvalidFiles.Any()) return;

                foreach (var o in mruInvalidFiles) _context.Mrulists.Remove(o);

                int recentFilePosition = 0;

                // The remaining entries are renumbered from 1 in their current order. For example,
                // positions 2, 3, 4, 5 with the entry at 3 removed become 2, 4, 5, and then 1, 2,
                // 3.
                _context.Mrulists.OrderBy(o => o.Position).ToList().ForEach(o => o.Position = ++recentFilePosition);
            }
            catch (Exception ex)
            {
                throw new Exception(String.Format("Cannot remove filename from MRU List. {0}{1}",
                    Environment.NewLine,
                    ex.Message));
            }
        }

        #endregion

        #region User file
        public static void SaveDataToUserFile(string tempFilePath = null)
        {
            try
            {
                // A null path writes to UserSettingFilePath. Any failure is rewrapped with only
                // its message.
                _context.ExportToUserXMLFile(tempFilePath ?? UserSettingFilePath);
            }
            catch (Exception ex)
            {
                throw new Exception(String.Format("Fail in saving the User Settings data. {0}{1}",
                                                  Environment.NewLine,
                                                  ex.Message));
            }
        }

        public static void LoadDataFromUserFile(string tempFilePath = null)
        {
            try
            {
                // A null path reads from UserSettingFilePath, and the import works on the same
                // _context that the save exports.
                _context.ImportFromUserXMLFile(tempFilePath ?? UserSettingFilePath);
            }
            catch (Exception ex)
            {
                throw new Exception(String.Format("Fail in loading the User Settings data. {0}{1}",
                                                  Environment.NewLine,
                                                  ex.Message));
            }
        }


        #endregion
    }
}
