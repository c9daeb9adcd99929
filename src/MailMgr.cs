/*
 * Holds an in-memory list of mail entries, each with text fields, read and pullDown flags, rewards
 * and a send time.
 */
using System;
using System.Collections.Generic;


//自定义邮件信息；

public class MailMgr
{
    public List<MailInfo> mailList = new List<MailInfo>();
    public MailMgr()
    {

    }
}

public class MailInfo
{
    public string title;
    public string content;
    public string sender;
    public bool read;
    public bool pullDown;
    public List<RewardItem> rewardList;
    public DateTime sendDate;

}
