/*
 * Base class for one row of a looping scroll list. The controller hands it a data object and
 * index, and subclasses override configureCellData to draw that data.
 */
using UnityEngine;

public class ScrollCell : MonoBehaviour 
{
    private ScrollLoopController controller;    // 对ScrollController的引用, 可通过该变量调用Controller上的方法
    private object dataObject;
    private int dataIndex;

    public object DataObject {
        get {
            return dataObject;
        }
        set {
            dataObject = value;

            // 每次设置数据时，刷新调用datachanged
            configureCellData();
        }
    }

    public int DataIndex
    {
        get
        {
            return dataIndex;
        }
    }

    public ScrollLoopController Controller
    {
        get
        {
            return controller;
        }
    }

    // init data time
    public void init(ScrollLoopController controller, object data, int index)
    {
        this.controller = controller;
        // init writes the field directly, so it does not call configureCellData; only the
        // DataObject setter does.
        dataObject = data;
        dataIndex = index;
    }

    // data changed
    public virtual void configureCellData()
    {

    }
}
