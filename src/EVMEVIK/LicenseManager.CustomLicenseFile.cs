using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.IO;
using System.Threading.Tasks;
using System.Diagnostics.CodeAnalysis;

using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.Licensing;
using AlroVex.SI.UI.Windows;

using EVMEVIK;


    internal partial class ai
    {
        // Custom licensing file

        public static async Task SetCustomLicenseFile()
        {
            try
            {
                ReleaseLicenserEngine();

                string? customLicenseFile = Instance.GetValue(LicenseManagerSingleton.CustomLicenseFileProperty) as string;

                // With no custom file configured the method returns after the engine has already
                // been released, leaving no engine in place.
                if (string.IsNullOrEmpty(customLicenseFile))
                    return;

                // A path to a file that does not exist is reported through the same error path as
                // other failures.
                if (!new FileInfo(customLicenseFile).Exists)
                    throw new Exception(SIResourceManager.GetStringResource("stringLicensingExceptionInvalidPath"));

                m_si = new SILicenserEngine(AppVersionInfo.GetVersion(), 6016, ServiceEndpoints.GetHost(), ServiceEndpoints.GetSubscriptionServiceUrl(), customLicenseFile, true);

                // A custom file must give a licensing source other than DISCONNECTED or TENDUKE;
                // either of those is rejected with the same message.
                if (enumLicensingSource.DISCONNECTED == m_si.GetLicensingSource())
                    throw new Exception(SIResourceManager.GetStringResource("stringLicensingCustomLicOnePCOrFloatingNotAllowed"));

                if (enumLicensingSource.TENDUKE == m_si.GetLicensingSource())
                    throw new Exception(SIResourceManager.GetStringResource("stringLicensingCustomLicOnePCOrFloatingNotAllowed"));

                PrepareLicensedSession();
                await CompleteLicenseActivationAsync();
            }
            catch (Exception ex)
            {
                // Whatever engine was created from the rejected file is released before the error
                // is reported.
                ReleaseLicenserEngine();

                string exceptionMessage = string.Format("{0}{1}{2}", SIResourceManager.GetStringResource("stringLicensingCustomLicError"), Environment.NewLine, ex.Message);
                CleanUp(exceptionMessage);
            }
            finally
            {
                // Called with null here, unlike the floating path, which passes the main window.
                HideLicensingStatus(null);
            }
        }
    }
