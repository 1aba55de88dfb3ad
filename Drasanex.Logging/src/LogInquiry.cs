/*
 * Reads stored log entries back from the SQLite log store through SQLiteLogPersistence and returns
 * them as SimpleTable rows. List pages filtered entries into a table, Get fetches one entry by Id,
 * and TryGet looks one up by running number. Each call first obtains the persistence for the given
 * running context.
 */
using System;
using System.Xml.Serialization;
using Drasanex.Data;
using Drasanex.Expressive;

namespace Drasanex.Logging
{
    /// <summary>
    /// ログ照会クラスです。
    /// </summary>
    internal sealed class LogInquiry : ILogInquiry
    {
        #region ILogInquiryの明示的な実装

        SimpleTable ILogInquiry.List(IRunningContext runningContext, LogFiltercondition filtercondition, PagingInfo pagingInfo)
        {
            var persistence = SQLiteLogPersistence.GetInstance(runningContext);

            var table = new SimpleTable(persistence.GetEntity(runningContext).ToSimpleTableDefine());

            // The filter is passed as a callback so the persistence can apply it to the criteria
            // it builds for the query.
            Action<ICriteria> act = criteria =>
            {
                ProcessFiltercondition(criteria, filtercondition);
            };
            // pagingInfo is passed by ref so the persistence can update it while listing; the
            // updated value is attached to the table afterwards.
            foreach (var edata in persistence.List(runningContext, act, ref pagingInfo))
            {
                table.AddRow(edata.ToSimpleTableRow(table));
            }

            table.PagingInfo = pagingInfo;

            return table;
        }

        /// <summary>
        /// Builds an OR of Level equalities over the selected levels: with Info and Error selected,
        /// the result is Level = Info OR Level = Error. When all levels are selected, no condition
        /// is added.
        /// </summary>
        private static void ProcessFiltercondition(ICriteria criteria, LogFiltercondition filtercondition)
        {
            if (!filtercondition.IsAllLevel())
            {
                Expression expression = null;

                if (filtercondition.DebugLevel)
                    expression = VariableExpression.Eq("Level", (int)LogLevel.Debug);

                if (filtercondition.InfoLevel)
                    expression = Expression.Or(expression, VariableExpression.Eq("Level", (int)LogLevel.Info));

                if (filtercondition.WarnLevel)
                    expression = Expression.Or(expression, VariableExpression.Eq("Level", (int)LogLevel.Warn));

                if (filtercondition.ErrorLevel)
                    expression = Expression.Or(expression, VariableExpression.Eq("Level", (int)LogLevel.Error));

                if (filtercondition.FatalLevel)
                    expression = Expression.Or(expression, VariableExpression.Eq("Level", (int)LogLevel.Fatal));

                // If no level is selected, expression stays null, and the criteria is marked with
                // Nothing(true) instead of receiving a condition.
                if (expression == null)
                    criteria.Nothing(true);
                else
                    criteria.Add(expression);
            }
        }

        SimpleTableRow ILogInquiry.Get(IRunningContext runningContext, Guid id)
        {
            var persistence = SQLiteLogPersistence.GetInstance(runningContext);

            return persistence.Get(runningContext, id).ToSimpleTableRow();
        }

        bool ILogInquiry.TryGet(IRunningContext runningContext, long runningNumber, out SimpleTableRow row)
        {
            var persistence = SQLiteLogPersistence.GetInstance(runningContext);

            Edata data;
            // Looks up the entry by the running number that Log4NetLogger's shared counter
            // assigned; row is null when no entry matches.
            if (persistence.TryGetByOrdinal(runningContext, runningNumber, out data))
            {
                row = data.ToSimpleTableRow();
                return true;
            }

            row = null;
            return false;
        }

        #endregion
    }
}
