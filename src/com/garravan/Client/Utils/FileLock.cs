using System;
using System.IO;

namespace com.garravan.Client.Utils
{
    /// <summary>
    /// The FileLock class is used to lock an underlying file.  Whether the file is created
    /// when it is missing and whether it is deleted when unlocked are set in the constructor.
    /// </summary>
    public class FileLock
    {
        /// <summary>
        /// A string containing the location of the file to lock.
        /// </summary>
        private string m_FilePath;
        /// <summary>
        /// A FileStream that represents the lock.  This is kept open with a lock
        /// until the Unlock method is called.
        /// </summary>
        private FileStream m_FileStream;
        /// <summary>
        /// The last exception that occurered.
        /// </summary>
        private Exception m_LastException;
        /// <summary>
        /// The FileDeleteMode.
        /// </summary>
        private FileLockDeleteMode m_DeleteMode;
        /// <summary>
        /// A bool that tells if the file should be created if missing.
        /// </summary>
        private bool m_CreateMissing;

        /// <summary>
        /// Constructor that takes a file path.
        /// </summary>
        /// <param name="filePath">The file to be locked.</param>
        public FileLock(string filePath)
        {
            // Without a delete mode the field keeps its default, Never, and createMissing stays
            // false, so a missing file makes Lock fail.
            m_FilePath = "";
            this.m_FilePath = filePath;
        }

        /// <summary>
        /// Constructor that takes a file path and a FileLockDeleteMode.
        /// </summary>
        /// <param name="filePath">The file to be locked.</param>
        /// <param name="deleteMode">The FileLockDeleteMode.</param>
        public FileLock(string filePath, FileLockDeleteMode deleteMode)
        {
            m_FilePath = "";
            this.m_FilePath = filePath;
            m_DeleteMode = deleteMode;
        }

        /// <summary>
        /// Constructor that takes a file path, a create missing flag and a FileLockDeleteMode.
        /// </summary>
        /// <param name="filePath">The file to be locked.</param>
        /// <param name="createMissing">A flag that will create the file when missing.</param>
        /// <param name="deleteMode">The FileLockDeleteMode.</param>
        public FileLock(string filePath, bool createMissing, FileLockDeleteMode deleteMode)
        {
            m_FilePath = "";
            this.m_FilePath = filePath;
            m_CreateMissing = createMissing;
            m_DeleteMode = deleteMode;
        }

        /// <summary>
        /// The path that represents the file to lock.
        /// </summary>
        public string FilePath
        {
            get { return this.m_FilePath; }
        }

        /// <summary>
        /// A bool that tells if the FileLock object is locked.
        /// </summary>
        public bool IsLocked
        {
            get
            {
                if (m_FileStream != null)
                {
                    try
                    {
                        // Setting the length to its current value changes nothing in the file, but
                        // it fails once the stream is closed or unusable, so it serves as a probe
                        // that the handle still holds the file.
                        m_FileStream.SetLength(m_FileStream.Length);
                        return true;
                    }
                    catch (Exception ex)
                    {
                        // A failed probe is recorded in LastException, and callers see the lock as
                        // not held rather than getting an exception from a property read.
                        m_LastException = ex;
                        return false;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Returns the Exception that occurred during a failed call to the Lock, or UnLock methods.
        /// or null if Lock or Unlock returns true.
        /// </summary>
        public Exception LastException
        {
            get { return m_LastException; }
        }

        /// <summary>
        /// Locks the FileLock.FilePath.
        /// </summary>
        /// <returns>true if lock was successfull, otherwise false.</returns>
        /// <remarks>If an exception is thrown, the LastException property will be set and 
        /// Lock returns false.</remarks>
        public bool Lock()
        {
            const int emptyLength = 0;

            m_LastException = null;

            //check if its already locked
            if (IsLocked)
            {
                return true;
            }

            try
            {
                //create (if missing and requested)
                m_FileStream = new FileStream(m_FilePath, m_CreateMissing ? FileMode.OpenOrCreate : FileMode.Open);
                //create lock
                m_FileStream.Lock(emptyLength, m_FileStream.Length);
            }
            catch (Exception ex)
            {
                //failed to get lock
                m_FileStream = null;
                m_LastException = ex;
                return false;
            }

            //we got the lock sucessfully
            return true;
        }

        /// <summary>
        /// Unlocks and/or deletes the FileLock.FilePath.
        /// </summary>
        /// <returns>true if unlock or delete was successfull, otherwise false.</returns>
        /// <remarks>If an exception is thrown, the LastException property will be set and 
        /// Unlock returns false.</remarks>
        public bool Unlock()
        {
            const int emptyLength = 0;

            m_LastException = null;

            //nothing to unlock
            if (!IsLocked)
            {
                return true;
            }

            try
            {
                //unlock
                m_FileStream.Unlock(emptyLength, m_FileStream.Length);
                m_FileStream.Close();
                // The field is cleared only after a successful close, so a failed unlock leaves
                // IsLocked reporting from the old stream.
                m_FileStream = null;
            }
            catch (Exception ex)
            {
                m_LastException = ex;
                return false;
            }

            // Delete is attempted only after the handle is closed, because the open handle would
            // otherwise block the delete.
            if (m_DeleteMode == FileLockDeleteMode.Never)
            {
                return true;
            }

            //now delete
            try
            {
                File.Delete(m_FilePath);
            }
            catch (Exception ex)
            {
                // With WhenPossible the failure is still kept in LastException even though Unlock
                // returns true, so a true result does not mean LastException is null.
                m_LastException = ex;
                if (m_DeleteMode == FileLockDeleteMode.AlwaysRequired)
                {
                    //delete failed and its critical
                    return false;
                }
            }

            return true;
        }

        #region Nested types

        /// <summary>
        /// Tells what to do when the Unlock method is called.
        /// </summary>
        public enum FileLockDeleteMode
        {
            /// <summary>
            /// Never delete the file, just unlock it. (default).
            /// </summary>
            Never = 0,
            /// <summary>
            /// Delete the file when unlock is called, ignoring a failed delete.
            /// </summary>
            WhenPossible = 1,
            /// <summary>
            /// Delete the file when unlock is called; Unlock returns false if the delete fails.
            /// </summary>
            AlwaysRequired = 2
        }

        #endregion Nested types
    }
}
