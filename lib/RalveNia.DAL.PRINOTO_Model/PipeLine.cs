namespace RalveNia.DAL.PRINOTO_Model.PipeLine
{
    /// <summary>
    /// A pipeline project's approval as 157's PipeLineMgr and 143's service hand it on: 163's
    /// ProjectApproval (the same project's fields) under the model's name.
    /// </summary>
    public class PipeProjectApproval : MapgisCity_GCGL_GL_PipeLine.ProjectApproval
    {
    }

    /// <summary>
    /// A pipeline project with its workflow step, as the boxes of 157's PipeLineMgr list them:
    /// 163's ProjectCaseInfo under the model's name.
    /// </summary>
    public class PipeLineProjectCaseInfo : MapgisCity_GCGL_GL_PipeLine.ProjectCaseInfo
    {
    }
}
