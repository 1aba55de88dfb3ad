using System.Collections.Generic;
using Drasanex.Data.Expressive;
using Drasanex.Expressive;

namespace Drasanex.Data {
    /// <summary>
    /// A query of the records of one entity.
    /// </summary>
    public interface ICriteria {
        /// <summary>
        /// Keeps only the records that also match the expression.
        /// </summary>
        ICriteria Add(Expression expression);

        /// <summary>
        /// Sorts by the order, after the orders added before.
        /// </summary>
        ICriteria AddOrder(Order order);

        /// <summary>
        /// When true, the query matches no record.
        /// </summary>
        ICriteria Nothing(bool nothing);

        /// <summary>
        /// Returns the only matching record; null when none matches.
        /// </summary>
        Edata UniqueResult();

        /// <summary>
        /// Returns the number of matching records.
        /// </summary>
        long GetRecordCount();

        /// <summary>
        /// Returns the matching records from the given one on, at most maxResults of them (all when it is less than 0).
        /// </summary>
        List<Edata> List(int firstResult, int maxResults);
    }
}
