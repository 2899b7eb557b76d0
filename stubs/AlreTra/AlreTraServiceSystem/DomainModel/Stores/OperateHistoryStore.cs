// Stand-in for the maker's AlreTraServiceSystem.DomainModel (not to be had): the operators' change
// records on the vehicle server.
using System.Threading.Tasks;
using AlreTraCommon;

namespace AlreTraServiceSystem.DomainModel
{
    public class OperateHistoryStore
    {
        public static readonly OperateHistoryStore Instance = new OperateHistoryStore();

        private OperateHistoryStore() { }

        public async Task<Result> InsertOperatedHistory(OperateHistory operateHistory)
        {
            return await ServerAccess.Request("InsertOperateHistory", operateHistory);
        }
    }
}
