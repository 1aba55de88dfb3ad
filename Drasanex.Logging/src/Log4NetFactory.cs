/*
 * Sets up log4net from an XML config file and hands out ILogger wrappers around log4net loggers.
 * The constructor resolves the config path and calls ConfigureAndWatch, so a factory must be
 * constructed before Create is used. FlushBuffers pushes pending events out of buffering appenders
 * such as SQLiteAppender.
 */
using System;
using System.IO;
using log4net;
using log4net.Config;

namespace Drasanex.Logging
{
    /// <summary>Log4Net ロガーファクトリクラスです。</summary>
    internal sealed class Log4NetFactory : ILoggerFactory
    {
        public Log4NetFactory() : this("log4net.config")
        { }

        public Log4NetFactory(string configFile)
        {
            FileInfo config = GetConfigFile(configFile);
            // ConfigureAndWatch also reloads the configuration whenever the file changes on disk.
            XmlConfigurator.ConfigureAndWatch(config);
        }

        #region ILoggerFactory の明示的な実装

        ILogger ILoggerFactory.Create(Type type)
        {
            if (type == null)
                throw new ArgumentNullException("type");

            log4net.ILog log = LogManager.GetLogger(type);
            return new Log4NetLogger(log);
        }

        #endregion

        private static FileInfo GetConfigFile(string fileName)
        {
            FileInfo config;

            if (Path.IsPathRooted(fileName))
            {
                config = new FileInfo(fileName);
            }
            else
            {
                // A relative name keeps only its file name and is placed under the application
                // base directory, so "conf\log4net.config" resolves to
                // BaseDirectory\log4net.config; the resolved path is also printed to the console.
                config = new FileInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Path.GetFileName(fileName)));
                Console.WriteLine(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Path.GetFileName(fileName)));
            }

            return config;
        }

        public void FlushBuffers()
        {
            var repository = LogManager.GetRepository();
            // Only buffering appenders hold unsent events, so every other appender is skipped.
            foreach (var appender in repository.GetAppenders())
            {
                var bufferingApp = appender as log4net.Appender.BufferingAppenderSkeleton;

                if (bufferingApp != null)
                    bufferingApp.Flush();
            }
        }
    }
}
