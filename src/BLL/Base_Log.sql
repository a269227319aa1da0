-- 系统日志表 (System_Bll)
CREATE TABLE IF NOT EXISTS base_log (
    id serial PRIMARY KEY,
    createtime timestamp NOT NULL,
    createuserid varchar(50),
    createusername varchar(50),
    localip varchar(50),
    logmessage text,
    type varchar(50),
    classname varchar(200)
);
