/*
 * Two generic wrappers persist data as XML, each in one isolated-storage file: TListStore holds a
 * List of DType and TFileStore holds a single DType value. Both load lazily on first access
 * through CurrentList or CurrentValue and cache the result in memory. SaveToFile writes the whole
 * value back with XmlSerializer, overwriting the file. An optional Mutex passed to the constructor
 * brackets each file read, write and delete; with none, no locking happens. A missing file, or one
 * that fails to deserialize, yields an empty list or the supplied default instead of an exception.
 */
using System;
using System.Collections.Generic;
using System.IO.IsolatedStorage;
using System.IO;
using System.Xml.Serialization;
using System.Threading;

namespace Utils
{
    public class TListStore<DType>
    {
        /// <summary>
        /// Lock shared with any other code holding the same Mutex. When it is null, waitMutex and
        /// releaseMutex do nothing.
        /// </summary>
        private Mutex m = null;
        List<DType> m_listData = null;
        private string m_fileDTypesPath;
        public List<DType> CurrentList
        {
            get
            {
                // Loads once and caches the list. Later calls return the same list object, so
                // changes to it reach the file only through SaveToFile.
                if (m_listData == null)
                {
                    m_listData = LoadFromFile();
                }
                return m_listData;
            }
        }

        private void waitMutex()
        {
            if (m != null)
            {
                m.WaitOne();
            }
        }

        /// <summary>
        /// Each call must follow a matching waitMutex on the same thread, because only the owning
        /// thread may release a Mutex.
        /// </summary>
        private void releaseMutex()
        {
            if (m != null)
            {
                m.ReleaseMutex();
            }
        }

        public TListStore(string filePath)
        {
            m_fileDTypesPath = filePath;
        }

        public TListStore(string filePath, Mutex myMutex)
        {
            m_fileDTypesPath = filePath;
            m = myMutex;
        }

        /// <summary>
        /// Replaces the cached list with a fresh read, discarding any unsaved changes in the old
        /// one.
        /// </summary>
        public void Reload()
        {
            m_listData = null;
            m_listData = this.LoadFromFile();
        }

        /// <summary>
        /// Returns a new list on every call and does not touch the cache. The release sits in
        /// finally so an error while opening the file does not leave the mutex held.
        /// </summary>
        public List<DType> LoadFromFile()
        {
            List<DType> listRet = null;

            waitMutex();
            try
            {
                using (IsolatedStorageFile isoStore = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    if (isoStore.FileExists(m_fileDTypesPath))
                    {
                        using (IsolatedStorageFileStream isoStream = isoStore.OpenFile(m_fileDTypesPath, System.IO.FileMode.Open))
                        {
                            listRet = ReadDataFromFile(isoStream);
                        }
                    }
                }
            }
            finally
            {
                releaseMutex();
            }
            // A missing file leaves listRet null, and it is replaced here so callers never get
            // null.
            if (listRet == null)
            {
                listRet = new List<DType>();
            }
            return listRet;
        }

        /// <summary>
        /// Holds the mutex for the whole write. The LoadFromFile call below waits on the same mutex
        /// again; that works because the owning thread may re-enter a Mutex, and LoadFromFile's own
        /// release balances its wait.
        /// </summary>
        public void SaveToFile()
        {
            waitMutex();
            try
            {
                if (m_listData == null)
                {
                    m_listData = LoadFromFile();
                }
                
                using (IsolatedStorageFile isoStore = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    // Asks for more quota only when less than 5 MB is free. The serialized size is
                    // never measured.
                    IsoStore.IncreaseIsolatedStorageSpace(5 * 1024 * 1024);

                    // CreateFile overwrites, so the file afterwards holds exactly the current
                    // list.
                    using (IsolatedStorageFileStream isoStream = isoStore.CreateFile(m_fileDTypesPath))
                    {
                        XmlSerializer xs = new XmlSerializer(typeof(List<DType>));
                        xs.Serialize(isoStream, CurrentList);
                    }
                }
            }
            finally
            {
                releaseMutex();
            }
        }

        /// <summary>
        /// Any exception during deserialization, such as malformed XML, gives an empty list. A
        /// later SaveToFile then replaces the unreadable contents.
        /// </summary>
        private List<DType> ReadDataFromFile(System.IO.Stream stream)
        {
            List<DType> listRet = null;
            try
            {
                XmlSerializer xs = 
                    new XmlSerializer(typeof(List<DType>));
                object objRet = xs.Deserialize(stream);
                if ((objRet != null)&&(objRet is List<DType>))
                {
                    listRet = (objRet as List<DType>);
                }
                else
                {
                    listRet = new List<DType>();
                }
            }
            catch (Exception ex)
            {
                listRet = new List<DType>();
            }
            return listRet;
        }

        //=========常规功能===========
        /// <summary>
        /// 删除掉创建的数据
        /// </summary>
        public string DeleteLocalFile()
        {
            // Returns null on success or when no file exists, and the exception text for an
            // IsolatedStorageException. Other exceptions propagate. The cached list is kept, so a
            // later SaveToFile writes the file again.
            string strException = null;
            waitMutex();
            try
            {
                using (IsolatedStorageFile isoStore = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    if (isoStore.FileExists(m_fileDTypesPath))
                    {
                        isoStore.DeleteFile(m_fileDTypesPath);
                    }
                }
            }
            catch (IsolatedStorageException ex)
            {
                strException = ex.ToString();
            }
            finally
            {
                releaseMutex();
            }
            return strException;
        }

    }//of Class TListStore<DType>

    public class TFileStore<DType>
    {
        private Mutex m = null;
        /// <summary>
        /// Returned whenever the file is missing or cannot be deserialized. For a reference type
        /// the same instance is handed back, not a copy.
        /// </summary>
        DType m_defaultVal;
        DType m_Data;
        /// <summary>
        /// Tracks loading separately from m_Data, so a loaded value that is null or default(DType)
        /// is not reloaded on every get.
        /// </summary>
        bool m_initialized = false;
        private string m_fileDTypesPath;
        public DType CurrentValue
        {
            get
            {
                if (m_initialized == false)
                {
                    m_Data = this.LoadFromFile(m_defaultVal);
                    m_initialized = true;
                }
                return m_Data;
            }
            // Caches the value and writes the file straight away. Setting null writes nothing, so
            // the previous file stays on disk while CurrentValue returns null.
            set
            {
                m_initialized = true;
                m_Data = value;
                SaveToFile();
            }
        }

        private void waitMutex()
        {
            if (m != null)
            {
                m.WaitOne();
            }
        }

        private void releaseMutex()
        {
            if (m != null)
            {
                m.ReleaseMutex();
            }
        }

        public TFileStore(string filePath, DType defaultVal)
        {
            m_fileDTypesPath = filePath;
            m_defaultVal = defaultVal;
        }

        public TFileStore(string filePath, DType defaultVal, Mutex myMutex)
        {
            m_fileDTypesPath = filePath;
            m_defaultVal = defaultVal;
            m = myMutex;
        }

        /// <summary>
        /// Rereads the file, discarding the cached value. Unlike the getter it always reads, even
        /// if already loaded.
        /// </summary>
        public void Reload()
        {
            m_initialized = false;
            m_Data = this.LoadFromFile(m_defaultVal);
            m_initialized = true;
        }

        /// <summary>
        /// Returns defaultValue when the file is missing or unreadable, and does not update the
        /// cache.
        /// </summary>
        public DType LoadFromFile(DType defaultValue)
        {
            DType valueRet = defaultValue;
           waitMutex();           
            try
            {
                using (IsolatedStorageFile isoStore = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    if (isoStore.FileExists(m_fileDTypesPath))
                    {
                        using (IsolatedStorageFileStream isoStream = isoStore.OpenFile(m_fileDTypesPath, System.IO.FileMode.Open))
                        {
                            valueRet = ReadDataFromFile(isoStream, defaultValue);
                        }
                    }
                }
            }
            finally
            {
                releaseMutex();
            }          
            return valueRet;
        }

        public void SaveToFile()
        {
            // Reading CurrentValue here may load the file first, under its own mutex wait, before
            // this method takes the mutex. For a non-nullable value-type DType the check is always
            // true.
            if (CurrentValue != null)
            {
                waitMutex();
               try
               {
                   if (m_initialized == false)
                   {
                       m_Data = this.LoadFromFile(m_defaultVal);
                       m_initialized = true;
                   }

                   using (IsolatedStorageFile isoStore = IsolatedStorageFile.GetUserStoreForApplication())
                   {
                       IsoStore.IncreaseIsolatedStorageSpace(5 * 1024 * 1024);

                       // CreateFile overwrites, so the file holds only the current value.
                       using (IsolatedStorageFileStream isoStream = isoStore.CreateFile(m_fileDTypesPath))
                       {
                           XmlSerializer xs = new XmlSerializer(typeof(DType));
                           xs.Serialize(isoStream, CurrentValue);
                       }
                   }
               }
               finally
               {
                   releaseMutex();
               }
            }
        }

        private DType ReadDataFromFile(System.IO.Stream stream, DType defaultValue)
        {
            DType valueRet = defaultValue;
            try
            {
                XmlSerializer xs =
                    new XmlSerializer(typeof(DType));
                object objRet = xs.Deserialize(stream);
                // The is-check also rejects a null result, so a null deserialization keeps the
                // default. Exceptions are swallowed with the same outcome.
                if ((objRet != null)&&(objRet is DType))
                {
                    valueRet = (DType)objRet;
                }
            }
            catch
            {
            }
            return valueRet;
        }

        //=========常规功能===========
        /// <summary>
        /// 删除掉创建的数据
        /// </summary>
        public string DeleteLocalFile()
        {
            // Same result rules as TListStore.DeleteLocalFile. The cached value and m_initialized
            // are kept, so CurrentValue still returns the old value after deletion.
            string strException = null;
                        
            waitMutex();
            try
            {
                using (IsolatedStorageFile isoStore = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    if (isoStore.FileExists(m_fileDTypesPath))
                    {
                        isoStore.DeleteFile(m_fileDTypesPath);
                    }
                }
            }
            catch (IsolatedStorageException ex)
            {
                strException = ex.ToString();
            }
            finally
            {
                releaseMutex();
            }          
            return strException;
        }
    }//of Class TFileStore<DType>
}
