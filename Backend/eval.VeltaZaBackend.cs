/*
 * Holds an app version and a minimum supported version that converts to and from a plain int, plus
 * a fluent builder that gathers SQL text and a timeout and passes them to gh_eval_hf when Build is
 * called.
 */
using System;

    
    [System.Diagnostics.DebuggerDisplay("Version={Version},MinSupportedAppVersion={MinSupportedAppVersion}")]
    internal struct AppVersionInfo
    {
        public AppVersionInfo(int version, int min_supported_version = 0)
        {
            Version = version;
            MinSupportedAppVersion = min_supported_version;
        }

        public int Version {  get; }

        public int MinSupportedAppVersion {  get; set; }

        public static implicit operator int(AppVersionInfo info)
        {
            return info.Version;
        }

        /// <summary>
        /// Converting from an int sets MinSupportedAppVersion to 0, so 5 converted to
        /// AppVersionInfo and back gives 5 but loses any minimum.
        /// </summary>
        public static implicit operator AppVersionInfo(int ver) => new (ver);
        
        public override string ToString()
        {
            return Version.ToString();
        }
       
    }
    
    internal class SqlCommandBuilder
    {
        private string sql = null;
        private int commandTimeout = 0;
        
        
        [NonSerialized]
        private string extra;
        
        public SqlCommandBuilder WithSql(string sql)
        {
            
            
            this.sql = sql;
            // Returns this same builder so calls chain, and a later WithSql call replaces the
            // earlier text.
            return this;
            
            
            
        }
        public SqlCommandBuilder WithCommandTimeout(int commandTimeout)
        {
            
            
            this.commandTimeout = commandTimeout;
            return this;
            
            
            
        }
        public gh_eval_hf Build()
        {
            
            
            // WithSql must run before Build, while an unset timeout is passed as 0.
            if (sql == null)
            {
                
            
                throw new InvalidOperationException("SQL not set");
                
            }
            
            
            
            return new gh_eval_hf(sql,  commandTimeout, 0);
            
            
            
        }
    }
