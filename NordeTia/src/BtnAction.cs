/// <summary>
/// 按钮类型: LOCAL 切换本地游戏状态, SERVER 发送到服务器
/// </summary>
public enum EBtnType
{
    BTN_TYPE_LOCAL,
    BTN_TYPE_SERVER,
}

/// <summary>
/// 按钮动作: btn_head "L:" 本地状态, "S:" 服务器命令 (GameViewMt.coBtnAcion 按它分发)
/// </summary>
public class BtnAction
{
    public string btn_head;
    public int state;
    public string request;

    public BtnAction(EBtnType type, int state) : this(type, state, null) { }
    public BtnAction(EBtnType type, NordeTia.GameViewState state) : this(type, (int)state, null) { }
    public BtnAction(EBtnType type, NordeTia.GameViewState state, string request) : this(type, (int)state, request) { }
    public BtnAction(EBtnType type, int state, string request)
    {
        btn_head = type == EBtnType.BTN_TYPE_SERVER ? "S:" : "L:";
        this.state = state;
        this.request = request;
    }
}

/// <summary>
/// 按钮请求: 点击时的动作, 要关闭的界面, 按钮名(UIBtnAction 发送前填写)
/// </summary>
public class BtnRequset
{
    public BtnAction mBtn_Request;
    public BtnAction mBtn_CloseView;
    public string btnName;
}
