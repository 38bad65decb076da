"""Stand-in for the file services of a TSI unit: its FTP server (anonymous, read and write; the
console keeps its backups in /TSIBCKUP) and its SSH server with SFTP, where the console finds its
sessions in /home/TSICFG/TC2/. Any user name and password are accepted. The files are real files
in local folders. Started by start.sh beside this file, which says what the options are."""
import argparse, asyncio, logging, os, posixpath, sys, threading

import asyncssh
from pyftpdlib.authorizers import DummyAuthorizer
from pyftpdlib.handlers import FTPHandler
from pyftpdlib.servers import FTPServer

TC2 = b'/home/TSICFG/TC2'
log = logging.getLogger('tsi-files')


def start_ftp(address, port, root):
    authorizer = DummyAuthorizer()
    authorizer.add_anonymous(root, perm='elradfmwMT')
    handler = FTPHandler
    handler.authorizer = authorizer
    handler.permit_foreign_addresses = True
    server = FTPServer((address, port), handler)
    threading.Thread(target=server.serve_forever, daemon=True).start()
    log.info('FTP on %s:%d, root %s', address, port, root)


class SSHServer(asyncssh.SSHServer):
    def connection_made(self, conn):
        self._peer = conn.get_extra_info('peername')

    def begin_auth(self, username):
        return True

    def password_auth_supported(self):
        return True

    def validate_password(self, username, password):
        log.info('SSH login of %s from %s accepted', username, self._peer[0])
        return True


def sftp_server(base, tc2):
    class TC2Server(asyncssh.SFTPServer):
        """/home/TSICFG/TC2 is the served folder; every other path lies in an empty tree."""
        def __init__(self, chan):
            super().__init__(chan, chroot=base)

        def map_path(self, path):
            norm = b'/' + posixpath.normpath(posixpath.join(b'/', path)).lstrip(b'/')
            if norm == TC2 or norm.startswith(TC2 + b'/'):
                return tc2 + norm[len(TC2):]
            return super().map_path(path)

        def reverse_map_path(self, path):
            if path == tc2 or path.startswith(tc2 + b'/'):
                return TC2 + path[len(tc2):]
            return super().reverse_map_path(path)

        def open(self, path, pflags, attrs):
            mode = 'write' if pflags & asyncssh.FXF_WRITE else 'read'
            log.info('SFTP %s %s', mode, path.decode(errors='replace'))
            return super().open(path, pflags, attrs)

        def remove(self, path):
            log.info('SFTP remove %s', path.decode(errors='replace'))
            return super().remove(path)

        def rename(self, oldpath, newpath):
            log.info('SFTP rename %s to %s', oldpath.decode(errors='replace'), newpath.decode(errors='replace'))
            return super().rename(oldpath, newpath)
    return TC2Server


async def start_ssh(address, port, state, tc2):
    key_file = os.path.join(state, 'ssh_host_ed25519_key')
    if not os.path.exists(key_file):
        asyncssh.generate_private_key('ssh-ed25519').write_private_key(key_file)
    base = os.path.join(state, 'sftproot')
    os.makedirs(os.path.join(base, 'home', 'TSICFG'), exist_ok=True)
    await asyncssh.listen(address, port, server_host_keys=[key_file], server_factory=SSHServer,
                          sftp_factory=sftp_server(os.fsencode(os.path.realpath(base)),
                                                   os.fsencode(os.path.realpath(tc2))))
    log.info('SSH/SFTP on %s:%d, %s served as %s', address, port, tc2, TC2.decode())


def main():
    p = argparse.ArgumentParser()
    p.add_argument('--address', default='127.0.0.1')
    p.add_argument('--dir', required=True)
    p.add_argument('--ftp-port', type=int, default=21)
    p.add_argument('--ssh-port', type=int, default=22)
    p.add_argument('--log')
    a = p.parse_args()
    handlers = [logging.StreamHandler(sys.stderr)]
    if a.log:
        handlers.append(logging.FileHandler(a.log))
    logging.basicConfig(level=logging.INFO, format='%(asctime)s %(name)s %(message)s', handlers=handlers)
    logging.getLogger('asyncssh').setLevel(logging.WARNING)
    ftp_root, tc2, state = (os.path.join(a.dir, n) for n in ('ftp', 'tc2', 'state'))
    for d in (os.path.join(ftp_root, 'TSIBCKUP'), tc2, state):
        os.makedirs(d, exist_ok=True)
    if a.ftp_port:
        start_ftp(a.address, a.ftp_port, ftp_root)
    loop = asyncio.new_event_loop()
    if a.ssh_port:
        loop.run_until_complete(start_ssh(a.address, a.ssh_port, state, tc2))
    loop.run_forever()


if __name__ == '__main__':
    main()
