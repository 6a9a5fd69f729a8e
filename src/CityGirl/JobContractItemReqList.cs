#if LOG_ERROR
#define LOG_WARNING
#endif

using UnityEngine;

namespace TabTale.CityGirl {
    public class JobContractItemReqList : GenericViewList<JobContractItemReqView, JobContractItemReqData> {
        
    }
}
